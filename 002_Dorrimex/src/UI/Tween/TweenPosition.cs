/*
 * Moves the target's position, in world space or in its parent's space as WorldSpace says.
 */
using Dorrimex.Util;
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public class TweenPosition: TweenVector3Base<Transform>
  {
    public bool WorldSpace = true;

    protected override void SetValue(Vector3 value)
    {
      if (WorldSpace)
      {
        Component.position = value;
      }
      else
      {
        Component.localPosition = value;
      }
    }

    /// <summary>
    /// Moves go from where it is now to `to`.
    /// </summary>
    public static TweenPosition Begin(TweenPosition tween, GameObject go, Vector3 to, float duration, AnimationCurve curve = null, bool worldSpace = true)
    {
      tween.WorldSpace = worldSpace;
      return Tween.Position(tween, go.transform, worldSpace ? go.transform.position : go.transform.localPosition, to, duration, curve);
    }

    public static TweenPosition Begin(GameObject go, Vector3 to, float duration, AnimationCurve curve = null, bool worldSpace = true)
    {
      return Begin(go.GetOrAddComponent<TweenPosition>(), go, to, duration, curve, worldSpace);
    }
  }
}
