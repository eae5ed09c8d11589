/*
 * Turns the target through world Euler angles, lerped per axis, so 0 to 360 on z is one full turn.
 */
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public class TweenRotation: TweenVector3Base<Transform>
  {
    protected override void SetValue(Vector3 value)
    {
      Component.eulerAngles = value;
    }
  }
}
