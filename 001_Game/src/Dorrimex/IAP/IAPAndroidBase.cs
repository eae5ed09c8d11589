/*
 * Empty Android layer over IAPBase, which IAPGooglePlay derives from.
 */
namespace Dorrimex.IAP
{
    public class IAPAndroidBase : IAPBase
    {

    }
}
