/*
 * Starts the third-party SDKs that the other managers do not own; today that is the Facebook SDK,
 * which the share button needs.
 */
using Facebook.Unity;

namespace Dorrimex.SDK
{
    public static class SDKManager
    {
        public static void Init()
        {
            SDKDebug.Log("SDK Init.");
            if (!FB.IsInitialized)
            {
                FB.Init(() => { SDKDebug.Log("FB Init : " + FB.IsInitialized); });
            }
        }
    }
}
