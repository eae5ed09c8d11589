/*
 * Selects the current colour segment with CurrentRange, then blends CurrentFrom and CurrentTo
 * linearly by the local factor from CurrentFactor.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenQueueColorBase<TComponent>: TweenQueueBase<Color, TComponent>
    where TComponent: Component
  {
    public override Color Evaluate(float factor)
    {
      CurrentRange(factor);

      float localFactor = CurrentFactor(factor);

      return CurrentFrom * (1 - localFactor) + CurrentTo * localFactor;
    }
  }
}
