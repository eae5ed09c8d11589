/*
 * Migrates persisted save data once per launch, called from Client's loading coroutine. Update
 * first tries the 1.0.4 to 1.0.5 level-key migration, then unlocks levels below the highest
 * unlocked one, and finally stores Application.version in CurrentVersion. Both steps read
 * CurrentVersion: an empty value marks a launch before any migration, and a value equal to the app
 * version means nothing is left to do. CheckVersion is a separate dotted-version comparison, and
 * VersionUpdateAttribute only labels a method with its source and target versions.
 */
using System;
using System.Collections;
using Dorrimex.Data.Persistent;
using Dorrimex.Util;
using Game;
using UnityEngine;

namespace GameClient
{
    [AttributeUsage(AttributeTargets.Method)]
    public class VersionUpdateAttribute : Attribute
    {
        public String OldVersion;
        public String NewVersion;
        public VersionUpdateAttribute(String oldVersion, String newVersion)
        {
            OldVersion = oldVersion;
            NewVersion = newVersion;
        }
    }

    public static class ClientVersionUpdate
    {
        /// <summary>
        /// Empty until the first Update completes, which makes it the fresh-install signal for both
        /// migration steps.
        /// </summary>
        public static sString CurrentVersion = new sString("VersionUpdate_CurrentVersion", string.Empty);

        // - VersionUpdate Config Data
        public static sBool Update_104_105 = new sBool("VersionUpdate_Update_104_105", false);

        public static IEnumerator Update()
        {
            string currentVersion = Application.version;

            // _104 to _105
            Update_104_105_LevelSaveDataUpdate();
            Update_UnlockNewLevels();

            // complete update and save current version
            CurrentVersion.Value = currentVersion;

            yield return null;
        }

        /// <summary>
        /// Compares the dot-separated parts as numbers from the left and returns true only when
        /// version1 is strictly greater. "1.0.10" against "1.0.5" gives 10 &gt; 5, so true; "1.0"
        /// against "1.0.1" runs out of parts and returns false.
        /// </summary>
        public static Boolean CheckVersion(String version1, String version2)
        {
            var v1 = version1.Split('.');
            var v2 = version2.Split('.');
            for (var i = 0; i < v1.Length && i < v2.Length; i++)
            {
                var v = v1[i].CastType<Int32>();
                var p = v2[i].CastType<Int32>();

                if (v > p) return true;
                if (v < p) return false;
            }

            return false;
        }

        [VersionUpdate("1.0.4", "1.0.5")]
        public static void Update_104_105_LevelSaveDataUpdate()
        {
            if (!ClientConfig.Ins.VersionUpdate_104_105) return;
            if (!string.IsNullOrEmpty(CurrentVersion)) return;// already updated
            if (PlayerData.Ins.PlayCount < 1) return;// fresh player will be set later
            if (Update_104_105) return;// already updated
            var lockIndex = 0;
            // Copies 200 levels from the old keys "0".."199" to "Level_1_1".."Level_1_200",
            // keeping the old defaults when a key is absent. lockIndex ends on the last unlocked
            // old index: with old levels 0 to 4 unlocked it becomes 4, giving the key "Level_1_5".
            for (int i = 0; i < 200; i++)
            {
                var oldKey = i.ToString();
                var newKey = "Level_1_" + (i + 1);
                SaveData.Set<Int32>(newKey + "_BestScore",  SaveData.Get<Int32>(oldKey + "_BestScore", 0));
                SaveData.Set<Int32>(newKey + "_BestTime",   SaveData.Get<Int32>(oldKey + "_BestTime", -1));
                var Lock = SaveData.Get<bool>(oldKey + "_Lock", true);
                SaveData.Set<bool>(newKey + "_Lock", Lock);
                SaveData.Set<bool>(newKey + "_Pass", SaveData.Get<bool>(oldKey + "_Pass", false));
                SaveData.Set<bool>(newKey + "_Star1", SaveData.Get<bool>(oldKey + "_Star1", false));
                SaveData.Set<bool>(newKey + "_Star2", SaveData.Get<bool>(oldKey + "_Star2", false));
                SaveData.Set<bool>(newKey + "_Star3", SaveData.Get<bool>(oldKey + "_Star3", false));
                if (!Lock)
                {
                    lockIndex = i;
                }
            }

            // A lockIndex of 0 means only the first level was open, so nothing extra is unlocked.
            if (lockIndex > 0)
            {
                var key = "Level_1_" + (lockIndex + 1);
                // Unlocks levels in list order up to and including the one whose Key matches; if
                // no Key matches, every level is unlocked.
                for (int i = 0; i < GameSetting.Level.LevelDatas.Count; i++)
                {
                    var levelData = GameSetting.Level.LevelDatas[i];
                    if (levelData.Lock) levelData.UnlockLevel();

                    if (levelData.Key == key) break;
                }
            }

            Update_104_105.Value = true;
            // Setting "1.0.5" here makes Update_UnlockNewLevels, which runs next, treat this
            // launch as an upgrade.
            CurrentVersion.Value = "1.0.5";

            Log("1.0.4 Level SaveData Update");
        }

        public static void Update_UnlockNewLevels()
        {
            // fresh player will be set later
            if (string.IsNullOrEmpty(CurrentVersion)) return;
            // already updated
            if (CurrentVersion == Application.version) return;
            // find first unlock level
            var index = -1;
            // Scans from the end so index lands on the highest unlocked level, or stays -1 when
            // none is unlocked.
            for (int i = GameSetting.Level.LevelDatas.Count - 1; i >= 0; i--)
            {
                var level = GameSetting.Level.LevelDatas[i];
                if (!level.Lock)
                {
                    index = i;
                    break;
                }
            }

            // unlock removed levels
            for (int i = index; i >= 0; i--)
            {
                // Every locked level at or below index is unlocked, filling any locked gaps
                // beneath the highest unlocked level.
                var level = GameSetting.Level.LevelDatas[i];
                if (level.Lock) level.UnlockLevel();
            }

            // unlock pass level's next level
            if (index >= 0)
            {
                var level = GameSetting.Level.LevelDatas[index];
                // If the highest unlocked level is already passed, its next level is opened so the
                // player has one to play.
                if (level.Pass)
                {
                    var next = level.NextLevel;
                    if (next != null && next.Lock) next.UnlockLevel();
                }
            }

            Log(Application.version + " Unlock New Level Update");
        }

        public static void Log(string msg)
        {
            Debug.Log("[Version Update]\t".ToMarkup(Color.cyan) + msg);
        }
    }
}
