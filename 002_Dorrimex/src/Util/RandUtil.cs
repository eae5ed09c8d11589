/*
 * Random numbers drawn from UnityEngine.Random: integers with an exclusive upper bound, floats
 * within both bounds.
 */
namespace Dorrimex.Util
{
    public static class RandUtil
    {
        /// <summary>
        /// E.g. RandInt(0, 100) gives 0 to 99.
        /// </summary>
        public static int RandInt(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        public static float RandFloat(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
