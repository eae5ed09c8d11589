/*
 * Does the same setup for Google Play. It adds the AppID and Base64EncodedPublicKey from IAPConfig
 * to a derived init info before copying the products and calling Init with an empty callback.
 */
using System;
using Dorrimex.UI;
using Dorrimex.Util;

namespace Dorrimex.IAP
{
    public class IAPGooglePlay : IAPAndroidBase
    {
        public IAPGooglePlay()
        {
            IAPInitInfoGooglePlay info = new IAPInitInfoGooglePlay();
            info.AppID = IAPConfig.Ins.AppID;
            info.Base64EncodedPublicKey = IAPConfig.Ins.Base64EncodedPublicKey;

            for (int i = 0; i < IAPConfig.Ins.Products.Count; i++)
            {
                var p = IAPConfig.Ins.Products[i];
                info.Products.Add(p);
            }

            Init(info, (ret) => { });
        }
    }

    /// <summary>
    /// Extends IAPInitInfo with the two Google Play settings, both empty until the constructor sets
    /// them.
    /// </summary>
    [Serializable]
    public class IAPInitInfoGooglePlay : IAPInitInfo
    {
        public string AppID = string.Empty;
        public string Base64EncodedPublicKey = string.Empty;
    }
}
