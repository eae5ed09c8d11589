/*
 * Where a banner sits on the screen: ADLocation is the configured place, ShowLocType the place
 * handed to SetBanner (its number goes to the Android plugin).
 */
namespace Dorrimex.AD
{
    public enum ADLocation
    {
        Top,
        Bottom,
    }

    public enum ShowLocType
    {
        Top,
        Bottom,
    }
}
