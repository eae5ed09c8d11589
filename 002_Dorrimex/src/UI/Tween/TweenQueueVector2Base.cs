/*
 * Calls CurrentRange with the overall factor, then blends that segment's CurrentFrom and CurrentTo
 * vectors by CurrentFactor's local value.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenQueueVector2Base<TComponent>: TweenQueueBase<Vector2, TComponent>
    where TComponent: Component
  {
    public override Vector2 Evaluate(float factor)
    {
      CurrentRange(factor);

      float localFactor = CurrentFactor(factor);

      return CurrentFrom * (1 - localFactor) + CurrentTo * localFactor;
    }
  }
}
