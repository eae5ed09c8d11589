/*
 * Fades a CanvasGroup's alpha.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public class TweenCanvasGroupAlpha: TweenFloatBase<CanvasGroup>
  {
    protected override void SetValue(float value)
    {
      Component.alpha = value;
    }

    /// <summary>
    /// Fades from the group's current alpha to `to`.
    /// </summary>
    public static TweenCanvasGroupAlpha Begin(TweenCanvasGroupAlpha tween, GameObject go, float to, float duration, AnimationCurve curve = null)
    {
      return Tween.CanvasAlpha(tween, tween.Component, tween.Component.alpha, to, duration, curve);
    }
  }
}
