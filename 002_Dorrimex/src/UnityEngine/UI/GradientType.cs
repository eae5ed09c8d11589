/*
 * Which way the Gradient effect spreads its two colours over a graphic.
 */
namespace UnityEngine.UI
{
    public enum GradientType
    {
        Vertical,
        Horizontal,
        LeftBank,
        RightBank,
    }
}
