/*
 * The cross-promotion server's two calls, under CrossAdSetting.ServerUrl: "crossad/list" answers
 * the JSON list of this app's ads, and "crossad/event" takes a batch of events posted as JSON.
 * Both answer on the main thread; a failed call gives an empty list or false.
 */
using System;
using System.Collections.Generic;
using Dorrimex.Data.Json;
using Dorrimex.Net;
using UnityEngine;

namespace TorviVio.CrossAd
{
    public static class CrossAdApi
    {
        private static string ApiUrl(string path)
        {
            return SDKSettingBase<CrossAdSetting>.Ins.ServerUrl.TrimEnd('/') + "/" + path;
        }

        public static void GetCrossAdList(Action<List<CrossAdData>> callback)
        {
            var args = new Dictionary<string, string>
            {
                { "app", SDKSettingBase<CrossAdSetting>.Ins.AppName },
                { "platform", Application.platform.ToString() },
            };
            NetUtil.Get(ApiUrl("crossad/list"), args, (success, text, data) =>
            {
                if (!success)
                {
                    Debugger.Error("Get cross ad list fail : " + text);
                    callback(new List<CrossAdData>());
                    return;
                }
                callback(JsonUtil.ToObject<List<CrossAdData>>(text));
            });
        }

        public static void Event(EventSendData data, Action<bool> callback)
        {
            NetUtil.Post(ApiUrl("crossad/event"), JsonUtil.ToJson(data), (success, text, bytes) =>
            {
                if (!success)
                {
                    Debugger.Error("Send event fail : " + text);
                }
                callback(success);
            });
        }
    }
}
