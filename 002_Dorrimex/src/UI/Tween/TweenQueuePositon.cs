/*
 * Moves the target's world position through the queued points in turn within Duration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public class TweenQueuePositon: TweenQueueVector3Base<Transform>
  {
    protected override void SetValue(Vector3 value)
    {
      Component.position = value;
    }

    public static TweenQueuePositon Begin(TweenQueuePositon tween, GameObject go, List<Vector3> queue, float duration, AnimationCurve curve = null)
    {
      tween.Component = go.transform;
      tween.Queue = new List<Vector3>(queue);
      Tween.Setup(tween, duration, curve);
      return tween;
    }
  }
}
