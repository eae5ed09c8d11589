/*
 * Blends From and To per channel without clamping, so a Curve value above 1 extrapolates past To.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenColorBase<TComponent>: TweenBase<Color, TComponent>
    where TComponent: Component
  {
    public override Color Evaluate(float factor)
    {
      return From * (1 - factor) + To * factor;
    }
  }
}
