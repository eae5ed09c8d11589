/*
 * Calls CurrentRange first, then blends CurrentFrom and CurrentTo linearly using the local factor
 * CurrentFactor returns; the result is not clamped.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenQueueFloatBase<TComponent>: TweenQueueBase<float, TComponent>
    where TComponent: Component
  {
    public override float Evaluate(float factor)
    {
      CurrentRange(factor);

      float localFactor = CurrentFactor(factor);

      return CurrentFrom * (1 - localFactor) + CurrentTo * localFactor;
    }
  }
}
