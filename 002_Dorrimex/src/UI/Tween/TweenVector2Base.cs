/*
 * Blends From and To component-wise without clamping; for example, factor 0.25 gives three
 * quarters From plus one quarter To.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenVector2Base<TComponent>: TweenBase<Vector2, TComponent>
    where TComponent: Component
  {
    public override Vector2 Evaluate(float factor)
    {
      return From * (1 - factor) + To * factor;
    }
  }
}
