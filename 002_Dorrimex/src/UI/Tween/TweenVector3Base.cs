/*
 * Blends From and To per axis without clamping, so a Curve value above 1 moves past To.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenVector3Base<TComponent>:  TweenBase<Vector3, TComponent>
    where TComponent: Component
  {
    public override Vector3 Evaluate(float factor)
    {
      return From * (1 - factor) + To * factor;
    }
  }
}
