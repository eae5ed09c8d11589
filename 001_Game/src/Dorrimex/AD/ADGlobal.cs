/*
 * Holds the Android plugin package name that ADAndroidBase hands to AndroidHelper.
 */
namespace Dorrimex.AD
{
    public class ADGlobal
    {
        public static string DefaultADPackageName = "com.Dorrimex.AD.ADManager";
    }
}
