/*
 * Scales the target's local scale.
 */
using Dorrimex.Util;
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public class TweenScale: TweenVector3Base<Transform>
  {
    protected override void SetValue(Vector3 value)
    {
      Component.localScale = value;
    }

    /// <summary>
    /// Scales go from its current local scale to `to`.
    /// </summary>
    public static TweenScale Begin(TweenScale tween, GameObject go, Vector3 to, float duration, AnimationCurve curve = null)
    {
      return Tween.Scale(tween, go.transform, go.transform.localScale, to, duration, curve);
    }

    public static TweenScale Begin(GameObject go, Vector3 to, float duration, AnimationCurve curve = null)
    {
      return Begin(go.GetOrAddComponent<TweenScale>(), go, to, duration, curve);
    }
  }
}
