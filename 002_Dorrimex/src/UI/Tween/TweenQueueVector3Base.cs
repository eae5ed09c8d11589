/*
 * Calls CurrentRange, then mixes CurrentFrom and CurrentTo component-wise by the local factor from
 * CurrentFactor, without clamping.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenQueueVector3Base<TComponent>: TweenQueueBase<Vector3, TComponent>
    where TComponent: Component
  {
    public override Vector3 Evaluate(float factor)
    {
      CurrentRange(factor);

      float localFactor = CurrentFactor(factor);

      return CurrentFrom * (1 - localFactor) + CurrentTo * localFactor;
    }
  }
}
