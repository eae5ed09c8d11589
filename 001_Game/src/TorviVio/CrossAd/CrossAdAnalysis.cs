/*
 * Records cross-promotion events in a queue kept in PlayerPrefs and uploads them later in batches.
 * Event stamps each event with local and UTC times, stores it as JSON under "CrossAd.Event" plus
 * its index, and advances EndIndex. The pending range therefore runs from StartIndex up to, but
 * not including, EndIndex. SendToServer sends that range as one EventSendData through
 * CrossAdApi.Event; only on success does it delete the sent keys and move StartIndex forward.
 * Every index change is saved at once, so unsent events survive a restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorviVio.CrossAd
{
    /// <summary>
    /// 交叉广告统计分析,统计相应的交叉广告数据
    /// </summary>
    public static class CrossAdAnalysis
    {
        /// <summary>
        /// 是否正在发送数据
        /// </summary>
        public static bool IsSending { get; private set; }

        /// <summary>
        /// 发送数据给服务器
        /// </summary>
        public static void SendToServer()
        {
            // IsSending allows one upload at a time; a call made during an upload returns without
            // doing anything.
            if (IsSending)
            {
                return;
            }
            IsSending = true;

            // The range is captured now; events recorded while the upload runs land at endIndex or
            // later and stay queued.
            int startIndex = EventCache.StartIndex;
            int endIndex = EventCache.EndIndex;
            int eventCount = endIndex - startIndex;
            // With nothing pending, the guard is released and no request is made.
            if (eventCount <= 0)
            {
                IsSending = false;
                return;
            }
            EventSendData data = new EventSendData();
            List<EventData> eventList = new List<EventData>();

            for (int i = 0; i < eventCount; i++)
            {
                EventData eventData = EventCache.GetEvent(i + startIndex);
                eventList.Add(eventData);
            }
            data.EventList = eventList;

            Action<bool> callback = (ret =>
            {
                if (ret)
                {
                    // Only the captured indices are deleted. Example: Start 3 and End 7 send
                    // events 3 to 6. If two events arrive meanwhile, End becomes 9, so Start moves
                    // to 7 and events 7 and 8 wait for the next send.
                    for (int i = 0; i < eventCount; i++)
                    {
                        EventCache.RemoveEvent(i + startIndex);
                    }
                    int currentEnd = EventCache.EndIndex;
                    // If nothing arrived during the upload, the queue is empty, so both indices
                    // return to 0 and numbering restarts.
                    if (currentEnd == endIndex)
                    {
                        EventCache.StartIndex = 0;
                        EventCache.EndIndex = 0;
                    } else
                    {
                        EventCache.StartIndex = endIndex;
                    }

                    Debugger.Log("Send " + eventList.Count + " event to server Success!");
                } else
                {
                    // On failure nothing is removed and the indices keep their values, so the next
                    // send retries the same events along with any new ones.
                    Debugger.Error("Send event to server fail!");
                }
                IsSending = false;
            });

            CrossAdApi.Event(data, callback);
        }

        /// <summary>
        /// 统计交叉广告相关数据
        /// </summary>
        /// <param name="eventId">统计Event Id</param>
        public static void Event(string eventId, params string[] args)
        {
            // An odd number of strings throws before anything is stored. ["Name", "Foo"] becomes
            // {Name: "Foo"}, and a repeated key throws from Dictionary.Add.
            if (args != null && args.Length%2 != 0)
            {
                throw new Exception("Event error :"+eventId+".\tEvent args must be Key-Value pair!");
            }
            if (args != null)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                for (var i = 0; i + 1 < args.Length; i += 2)
                {
                    dict.Add(args[i], args[i + 1]);
                }
                Event(eventId, dict);
            } else
            {
                Event(eventId, (Dictionary<string, object>)null);
            }
            // After local queuing, the raw string array also goes to the analytics backend, so
            // AnalysisManager.Init must have run.
            Dorrimex.Analysis.AnalysisManager.Instance.Event(eventId, args);
        }

        /// <summary>
        /// 统计交叉广告相关数据
        /// </summary>
        /// <param name="eventId">统计Event Id</param>
        /// <param name="args">统计附带的参数</param>
        public static void Event(string eventId, Dictionary<string, object> args = null)
        {
            // The console line is only built while debugging is on.
            if(Debugger.IsDebug) {
                string content = "<color=white>" + eventId + "</color>";
                if(args != null) {
                    foreach(var kvp in args) {
                        content += "\t" + kvp.Key + ":" + kvp.Value;
                    }
                }

                Debugger.Log(content);
            }

            EventData eventData = new EventData
            {
                EventId = eventId,
                EventLocalTime = Util.NowTimeStamp,
                EventUtcTime = Util.UtcTimeStamp,
                Args = args
            };

            // The event is saved before EndIndex moves, so the range only grows to cover an event
            // that is already stored.
            int eventIndex = EventCache.EndIndex;
            EventCache.SetEvent(eventIndex, eventData);
            EventCache.EndIndex = eventIndex + 1;
        }
    }

    /// <summary>
    /// 事件缓存文件
    /// 交叉广告统计的缓存文件,用于保证短时间内的数据统计上传
    /// </summary>
    public static class EventCache
    {
        /// <summary>
        /// Both queue bounds live in PlayerPrefs, and each setter saves immediately so they survive
        /// a restart.
        /// </summary>
        public static int StartIndex
        {
            get
            {
                return PlayerPrefs.GetInt("CrossAd.EventCacheStartIndex", 0);
            }
            set
            {
                PlayerPrefs.SetInt("CrossAd.EventCacheStartIndex", value);
                PlayerPrefs.Save();
            }
        }

        public static int EndIndex
        {
            get
            {
                return PlayerPrefs.GetInt("CrossAd.EventCacheEndIndex", 0);
            }
            set
            {
                PlayerPrefs.SetInt("CrossAd.EventCacheEndIndex", value);
                PlayerPrefs.Save();
            }
        }

        public static EventData GetEvent(int index)
        {
            // Each event is one PlayerPrefs string keyed "CrossAd.Event" plus its index, holding
            // the JSON that SetEvent wrote.
            string json = PlayerPrefs.GetString("CrossAd.Event" + index);
            return Dorrimex.Data.Json.JsonUtil.ToObject<EventData>(json);
        }

        public static void SetEvent(int index, EventData eventData)
        {
            string json = Dorrimex.Data.Json.JsonUtil.ToJson(eventData);
            PlayerPrefs.SetString("CrossAd.Event" + index, json);
            PlayerPrefs.Save();
        }

        public static void RemoveEvent(int index)
        {
            PlayerPrefs.DeleteKey("CrossAd.Event" + index);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 事件缓存数据
    /// </summary>
    [Serializable]
    public class EventData
    {
        /// <summary>
        /// 事件ID
        /// </summary>
        public string EventId;

        /// <summary>
        /// 事件这发生时的UTC时间
        /// </summary>
        public long EventUtcTime;

        /// <summary>
        /// 时间事件这发生时的本地时间
        /// </summary>
        public long EventLocalTime;

        /// <summary>
        /// 时间带的参数
        /// </summary>
        public Dictionary<string, object> Args;
    }

    /// <summary>
    /// 事件信息
    /// </summary>
    [Serializable]
    public class EventSendData
    {
        /// <summary>
        /// 用户ID标识
        /// </summary>
        public string UserId;

        /// <summary>
        /// 平台类型(Editor,OSX,Windows,IOS,Android,WebPlayer)
        /// </summary>
        public string Platform;

        /// <summary>
        /// 语言环境(中(christ),英(English))
        /// </summary>
        public string Language;

        /// <summary>
        /// Application.systemLanguage 的值
        /// </summary>
        public int LanguageCode;

        /// <summary>
        /// 设备类型
        /// Desktop Console Handheld
        /// </summary>
        public string DeviceType;

        /// <summary>
        /// 设备名(X1sMax)
        /// </summary>
        public string DeviceName;

        /// <summary>
        /// 设备详细类型(HUAWEI X1sMax)
        /// </summary>
        public string DeviceModel;

        /// <summary>
        /// 操作系统版本(iPhone OS 8.4.1,Android OS 7.1.1 / API-25 (N2G47H/eng.huawei.20170613.111630),Windows 7 Service Pack 1  (6.1.7601) 64bit,OS X 10.13.6)
        /// </summary>
        public string System;

        /// <summary>
        /// 应用名
        /// </summary>
        public string AppName;

        /// <summary>
        /// 应用安装包名(com.Dorrimex.Super)
        /// </summary>
        public string PackageName;

        /// <summary>
        /// 要发送的Event列表
        /// </summary>
        public List<EventData> EventList;

        public EventSendData()
        {
            // All device and app fields are filled when the object is created, so each batch
            // carries the values current at send time.
            UserId = SystemInfo.deviceUniqueIdentifier;
            Platform = Application.platform.ToString();
            Language = Application.systemLanguage.ToString();
            LanguageCode = (int) Application.systemLanguage;
            DeviceType = SystemInfo.deviceType.ToString();
            DeviceName = SystemInfo.deviceName;
            DeviceModel = SystemInfo.deviceModel;
            System = SystemInfo.operatingSystem;
            // AppName comes from the CrossAdSetting asset; the other fields come from Unity's
            // SystemInfo and Application.
            AppName = SDKSettingBase<CrossAdSetting>.Ins.AppName ;
            PackageName = Application.identifier;
        }
    }
}
