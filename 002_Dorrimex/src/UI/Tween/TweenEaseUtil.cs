/*
 * Maps a 0-1 progress through an ease curve and lerps between two values with it.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public static class TweenEaseUtil
  {
    public static float Lerp(EaseType ease, float from, float to, float factor)
    {
      switch (ease)
      {
        case EaseType.InQuad:
          factor = factor * factor;
          break;
        case EaseType.OutQuad:
          factor = factor * (2 - factor);
          break;
        case EaseType.InOutQuad:
          factor = factor < 0.5f ? 2 * factor * factor : -1 + (4 - 2 * factor) * factor;
          break;
      }
      return Mathf.LerpUnclamped(from, to, factor);
    }
  }
}
