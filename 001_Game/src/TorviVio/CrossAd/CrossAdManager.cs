/*
 * Keeps the cross-promotion ads of this app. Init asks the server for the list and downloads
 * every asset of each ad; an ad becomes available once all its assets have loaded.
 * GetAvailableCrossAd hands out the available ads of a kind in turn. Queued events are sent to
 * the server at Init and whenever an interstitial closes.
 */
using System;
using System.Collections.Generic;
using Dorrimex.Net;

namespace TorviVio.CrossAd
{
    public class CrossAdManager
    {
        private static CrossAdManager _instance;

        public static CrossAdManager Instance
        {
            get { return _instance ?? (_instance = new CrossAdManager()); }
        }

        private readonly List<CrossAdData> _availableAds = new List<CrossAdData>();
        private int _handOutCount;

        public void Init()
        {
            Debugger.Log("CrossAd Init : " + SDKSettingBase<CrossAdSetting>.Ins.ServerUrl);
            _availableAds.Clear();
            CrossAdApi.GetCrossAdList(list =>
            {
                foreach (var ad in list)
                {
                    LoadAssets(ad);
                }
            });
            CrossAdAnalysis.SendToServer();
        }

        private void LoadAssets(CrossAdData ad)
        {
            int pending = ad.AssetList.Count;
            foreach (var asset in ad.AssetList)
            {
                NetUtil.Get(asset.Url, null, (success, text, data) =>
                {
                    if (!success)
                    {
                        Debugger.Error("Load asset fail : " + asset.Url + "\t" + text);
                        return;
                    }
                    try
                    {
                        asset.Load(data);
                    }
                    catch (Exception e)
                    {
                        Debugger.Error("Decode asset fail : " + asset.Url + "\t" + e.Message);
                        return;
                    }
                    pending--;
                    if (pending == 0)
                    {
                        _availableAds.Add(ad);
                        Debugger.Log("CrossAd Ready : " + ad.Name);
                    }
                });
            }
        }

        /// <summary>
        /// Null while no ad of that kind is available.
        /// </summary>
        public CrossAdData GetAvailableCrossAd(CrossAdType type)
        {
            var ads = _availableAds.FindAll(ad => ad.Type == type);
            if (ads.Count == 0)
            {
                return null;
            }
            var crossAd = ads[_handOutCount % ads.Count];
            _handOutCount++;
            return crossAd;
        }

        public void OnInterstitialShow(CrossAdData adData)
        {
            Debugger.Log("Interstitial Show : " + adData.Name);
        }

        public void OnInterstitialClose(CrossAdData adData)
        {
            Debugger.Log("Interstitial Close : " + adData.Name);
            CrossAdAnalysis.SendToServer();
        }
    }
}
