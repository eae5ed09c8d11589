/*
 * Starts tweens from code. Each method points a given or found tween at the component, fills
 * From, To, Duration and Curve and plays it from the start; a null curve plays linearly. The forms taking only a
 * Transform use the first tween of that type on its object, adding one when there is none.
 */
using Dorrimex.Util;
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public static class Tween
  {
    public static TweenPosition Position(Transform transform, Vector3 from, Vector3 to, float duration, AnimationCurve curve = null)
    {
      return Position(transform.GetOrAddComponent<TweenPosition>(), transform, from, to, duration, curve);
    }

    /// <summary>
    /// The tween's own WorldSpace decides whether from and to are world or local positions.
    /// </summary>
    public static TweenPosition Position(TweenPosition tween, Transform transform, Vector3 from, Vector3 to, float duration, AnimationCurve curve = null)
    {
      return Start(tween, transform, from, to, duration, curve);
    }

    public static TweenRotation Rotation(Transform transform, Vector3 from, Vector3 to, float duration, AnimationCurve curve = null)
    {
      var tween = transform.GetOrAddComponent<TweenRotation>();
      tween.From = from;
      tween.To = to;
      Setup(tween, duration, curve);
      return tween;
    }

    public static TweenScale Scale(Transform transform, Vector3 from, Vector3 to, float duration, AnimationCurve curve = null)
    {
      return Scale(transform.GetOrAddComponent<TweenScale>(), transform, from, to, duration, curve);
    }

    public static TweenScale Scale(TweenScale tween, Transform transform, Vector3 from, Vector3 to, float duration, AnimationCurve curve = null)
    {
      return Start(tween, transform, from, to, duration, curve);
    }

    public static TweenCanvasGroupAlpha CanvasAlpha(TweenCanvasGroupAlpha tween, CanvasGroup canvasGroup, float from, float to, float duration, AnimationCurve curve = null)
    {
      return Start(tween, canvasGroup, from, to, duration, curve);
    }

    static T Start<T, TValue, TComponent>(T tween, TComponent component, TValue from, TValue to, float duration, AnimationCurve curve)
      where T: TweenBase<TValue, TComponent>
      where TComponent: Component
    {
      tween.Component = component;
      tween.From = from;
      tween.To = to;
      Setup(tween, duration, curve);
      return tween;
    }

    /// <summary>
    /// Rewinds the tween to its start without stopping it, so OnFinish does not fire for the run
    /// it replaces, then plays it.
    /// </summary>
    internal static void Setup(TweenBase tween, float duration, AnimationCurve curve)
    {
      tween.Duration = duration;
      tween.Curve = curve;
      tween.SetStart();
      tween.Play();
    }
  }
}
