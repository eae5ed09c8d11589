/*
 * Empty Windows layer over IAPBase that adds no members.
 */
namespace Dorrimex.IAP
{
    public class IAPWindowsBase :IAPBase
    {

    }
}
