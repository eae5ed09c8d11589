/*
 * Singleton for player state. It holds a device-based user id, persisted settings, currency and
 * rating fields keyed by name, and an ad insert list. RegisterTime is stored the first time it is
 * read and reused after that. AnalysisUserID and EventTime build new strings from the current time
 * on every read.
 */
using System.Collections.Generic;
using UnityEngine;
using Dorrimex;
using Dorrimex.Data;
using Dorrimex.Data.Json;
using Dorrimex.Data.Persistent;


namespace Game
{
    public class PlayerData : MonoSingleton<PlayerData>
    {
        string _userID; //临时UserID
        public string UserID
        {
            get
            {
                // The id is read from the device once and then cached.
                if (string.IsNullOrEmpty(_userID)) _userID = SystemInfo.deviceUniqueIdentifier;
                return _userID;
            }
        }

        //当前游戏次数
        public sInt PlayCount = new sInt("PlayCount", 0);

        public sBool VolumeBGM = new sBool("VolumeBGM", true);
        public sBool VolumeSE = new sBool("VolumeSE", true);

        public sInt Coin = new sInt("Coin", 0);
        public sInt Diamond = new sInt("Diamond", 0);

        public sBool isRateDaily = new sBool("isRateDaily", false);
        public sBool isRateShowed = new sBool("isRateShowed", false);
        public sInt LastRateOfYear = new sInt("LastRateOfYear", 0);//year
        public sInt LastRateOfDay = new sInt("LastRateOfDay", 0);//day in year

        public string AnalysisUserID
        {
            get
            {
                // The time part here is plain UTC, while RegisterTime and EventTime use UTC
                // shifted by eight hours.
                return UserID + "_" + RegisterTime + "+" + System.DateTime.UtcNow.ToString("yyyyMMdd-HHmmss");
            }
        }

        public string RegisterTime
        {
            get
            {
                string time = SaveData.Get("RegisterTime", string.Empty);
                if (string.IsNullOrEmpty(time))
                {
                    // Only the first read writes this, so later reads return the stored day
                    // unchanged.
                    time = System.DateTime.UtcNow.AddHours(8).ToString("yyyyMMdd");
                    SaveData.Set("RegisterTime", time);
                }
                return time;
            }
        }
        public string EventTime
        {
            get { return System.DateTime.UtcNow.AddHours(8).ToString("yyyyMMdd-HHmmss"); }
        }

        //插入广告列表
        public List<int> InsertList = new List<int>();

    }
}
