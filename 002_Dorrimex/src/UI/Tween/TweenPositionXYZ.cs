/*
 * Moves the target with its own curve on each axis, so a path can bend: e.g. x eased in and y
 * eased out makes an arc. An axis without a curve moves linearly.
 */
using Dorrimex.Util;
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public class TweenPositionXYZ: TweenVector3Base<Transform>
  {
    public AnimationCurve CurveX;
    public AnimationCurve CurveY;
    public AnimationCurve CurveZ;
    public bool WorldSpace = true;

    public override Vector3 Evaluate(float factor)
    {
      return new Vector3(Axis(From.x, To.x, CurveX, factor), Axis(From.y, To.y, CurveY, factor), Axis(From.z, To.z, CurveZ, factor));
    }

    private static float Axis(float from, float to, AnimationCurve curve, float factor)
    {
      return Mathf.LerpUnclamped(from, to, curve != null ? curve.Evaluate(factor) : factor);
    }

    protected override void SetValue(Vector3 value)
    {
      if (WorldSpace)
      {
        Component.position = value;
      }
      else
      {
        Component.localPosition = value;
      }
    }

    public static TweenPositionXYZ Begin(GameObject go, Vector3 to, float duration, AnimationCurve curveX, AnimationCurve curveY, AnimationCurve curveZ = null, bool worldSpace = true)
    {
      var tween = go.GetOrAddComponent<TweenPositionXYZ>();
      tween.CurveX = curveX;
      tween.CurveY = curveY;
      tween.CurveZ = curveZ;
      tween.WorldSpace = worldSpace;
      tween.From = worldSpace ? go.transform.position : go.transform.localPosition;
      tween.To = to;
      Tween.Setup(tween, duration, null);
      return tween;
    }
  }
}
