/*
 * Sets up App Store purchases as soon as an IAPAppStore is constructed: every product in IAPConfig
 * is copied into an IAPInitInfo and passed to Init with an empty result callback.
 */
using Dorrimex.UI;
using Dorrimex.Util;

namespace Dorrimex.IAP
{
    public class IAPAppStore : IAPiOSBase
    {
        public IAPAppStore()
        {
            IAPInitInfo info = new IAPInitInfo();

            for (int i = 0; i < IAPConfig.Ins.Products.Count; i++)
            {
                var p = IAPConfig.Ins.Products[i];
                info.Products.Add(p);
            }
            Init(info, (ret) => { });
        }
    }
}
