/*
 * Lerps From to To; Mathf.Lerp clamps the factor, so a Curve that overshoots 0 to 1 is cut off.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenFloatBase<TComponent>: TweenBase<float, TComponent>
    where TComponent: Component
  {
    public override float Evaluate(float factor)
    {
      return Mathf.Lerp(From, To, factor);
    }
  }
}
