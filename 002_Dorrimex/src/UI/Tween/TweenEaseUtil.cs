/*
 * Lerps between two values by a 0-1 progress; Linear, the one ease, keeps the progress as it is.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public static class TweenEaseUtil
  {
    public static float Lerp(EaseType ease, float from, float to, float factor)
    {
      return Mathf.LerpUnclamped(from, to, factor);
    }
  }
}
