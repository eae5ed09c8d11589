/*
 * Loads the level list from a text asset, picking the A or B file by the active test, and builds
 * one LevelData per line. Debug config flags can unlock or pass every level. It tracks the highest
 * unlocked position and makes sure the first level is unlocked.
 */
using Dorrimex;
using Dorrimex.Security;
using Dorrimex.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(menuName = "Setting/Level Setting")]
    public class LevelSetting : SettingBase<LevelSetting>
    {
        public string LevelResourcesPath;
        public TextAsset LevelListFileA;
        public TextAsset LevelListFileB;
        TextAsset _levelListFile;
        /// <summary>
        /// Chosen on first read and cached. File A is used when the test is off or its version is
        /// "A", otherwise file B; a null choice is not cached and is chosen again on the next read.
        /// </summary>
        public TextAsset LevelListFile => _levelListFile = _levelListFile == null
            ? GameClient.ClientABTest.Enable ? (string)GameClient.ClientABTest.Version == "A" ? LevelListFileA : LevelListFileB : LevelListFileA
            : _levelListFile;
        public List<TextAsset> Assets;
        public List<LevelData> LevelDatas { get; set; }
        public cInt UnlockIndex { get; set; }
        public override IEnumerator Init()
        {
            yield return base.Init();
            UnlockIndex = 0;
            LevelDatas = new List<LevelData>();
            // CRLF is turned into LF first, so no stray carriage return is left on asset names.
            string levelListText = LevelListFile.text.Replace("\r\n", "\n");
            string[] levelLine = levelListText.Split('\n');
            for (int i = 0; i < levelLine.Length; i++)
            {
                // This is the raw line number, so a blank line leaves a gap in GeneralIndex
                // values.
                int generalIndex = i;
                string strLine = levelLine[i];
                if (string.IsNullOrEmpty(strLine))
                    continue;
                // A line "L1,2_5" gives the name "L1", chapter 2 and level 5, loaded from
                // LevelResourcesPath + "2_5".
                string[] strs = strLine.Split(',');
                string levelName = strs[0];
                string levelAssetName = strs[1];
                string[] levelStrs = levelAssetName.Split('_');
                int chapterIndex = levelStrs[0].CastType<int>();
                int levelIndex = levelStrs[1].CastType<int>();
                string resPath = LevelResourcesPath + levelAssetName;
                TextAsset levelAsset = Resources.Load<TextAsset>(resPath);
                LevelData level = LevelData.Load(levelAsset, chapterIndex, levelIndex);
                level.LevelName = levelName;
                level.GeneralIndex = generalIndex;
                if (GameClient.Client.Config.UnlockAllLevel)
                {
                    level.UnlockLevel();
                }
                // PassAllLevel also unlocks each level and awards three stars.
                if (GameClient.Client.Config.PassAllLevel)
                {
                    level.UnlockLevel();
                    level.PassLevel();
                    level.GetStar(3);
                }
                LevelDatas.Add(level);
                // UnlockIndex ends as the highest GeneralIndex among unlocked levels, starting
                // from 0.
                if (!level.Lock && level.GeneralIndex > UnlockIndex)
                {
                    UnlockIndex = level.GeneralIndex;
                }
                if (i % 20 == 0)
                {
                    yield return null;
                }
            }
            // The first level is forced open after the loop, so UnlockIndex is not revised by this
            // step.
            LevelData firstLevel = LevelDatas.First();
            if (firstLevel != null && firstLevel.Lock)
            {
                firstLevel.UnlockLevel();
            }
        }
    }
}
