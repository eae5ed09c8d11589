/*
 * Empty iOS layer over IAPBase, which IAPAppStore derives from.
 */
namespace Dorrimex.IAP
{
    public class IAPiOSBase : IAPBase
    {

    }
}
