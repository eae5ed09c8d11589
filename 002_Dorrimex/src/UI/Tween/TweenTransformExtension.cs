/*
 * Extension methods on Transform that create position, rotation and scale tweens through
 * Tween.Position, Tween.Rotation and Tween.Scale and return them. The overloads without a start
 * value read it from the transform first. The Quaternion overloads convert both rotations to Euler
 * angles before handing them on.
 */
using UnityEngine;
namespace Dorrimex.UI.Tween
{
  public static class TweenTransformExtension
  {
    #region Move

    /// <summary>
    /// 移动物体
    /// </summary>
    public static TweenPosition Move(this Transform transform, Vector3 to, float duration, AnimationCurve curve = null)
    {
      // Starts from the world position, not from localPosition.
      Vector3 from = transform.position;
      return Move(transform, from, to, duration, curve);
    }

    /// <summary>
    /// 移动物体
    /// </summary>
    public static TweenPosition Move(this Transform transform, Vector3 from, Vector3 to, float duration, AnimationCurve curve = null)
    {
      return Tween.Position(transform, from, to, duration, curve);
    }
    #endregion

    #region Rotate
    /// <summary>
    /// 旋转物体
    /// </summary>
    /// <param name="to">世界角度</param>
    public static TweenRotation Rotate(this Transform transform, Vector3 to, float duration, AnimationCurve curve = null)
    {
      // Starts from the world Euler angles, which Unity reports in the 0 to 360 range on each
      // axis.
      Vector3 from = transform.eulerAngles;
      return Rotate(transform, from, to, duration, curve);
    }

    /// <summary>
    /// 旋转物体
    /// </summary>
    public static TweenRotation Rotate(this Transform transform, Vector3 from, Vector3 to, float duration, AnimationCurve curve = null)
    {
      return Tween.Rotation(transform, from, to, duration, curve);
    }

    /// <summary>
    /// 旋转物体
    /// </summary>
    public static TweenRotation Rotate(this Transform transform, Quaternion to, float duration, AnimationCurve curve = null)
    {
      Quaternion from = transform.rotation;
      return Rotate(transform, from, to, duration, curve);
    }

    /// <summary>
    /// 旋转物体
    /// </summary>
    public static TweenRotation Rotate(this Transform transform, Quaternion from, Quaternion to, float duration, AnimationCurve curve = null)
    {
      //转欧拉进行插值
      Vector3 fromV = from.eulerAngles;
      // eulerAngles yields 0 to 360 per axis, so a rotation of -10 degrees arrives as 350, and the
      // tween receives these values instead of the quaternions.
      Vector3 toV = to.eulerAngles;

      return Tween.Rotation(transform, fromV, toV, duration, curve);
    }
    #endregion

    #region Scale
    /// <summary>
    /// 缩放物体
    /// </summary>
    public static TweenScale Scale(this Transform transform, Vector3 to, float duration, AnimationCurve curve = null)
    {
      // Starts from localScale, unlike Move, which reads the world position.
      Vector3 from = transform.localScale;
      return Scale(transform, from, to, duration, curve);
    }

    /// <summary>
    /// 缩放物体
    /// </summary>
    public static TweenScale Scale(this Transform transform, Vector3 from, Vector3 to, float duration, AnimationCurve curve = null)
    {
      return Tween.Scale(transform, from, to, duration, curve);
    }
    #endregion
  }
}
