/*
 * Shakes the target around the local position it had when the shake started, and puts it back
 * there when the shake stops. The offset circles Vibrato times over Duration with the size of
 * Strength on each axis, shrinking to nothing by the end when FadeOut is set.
 */
using System;
using Dorrimex.Util;
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  [Serializable]
  public class TweenShakeArgs
  {
    public Vector3 Strength = new Vector3(10, 10, 0);
    public int Vibrato = 10;
    public bool FadeOut = true;
  }

  public class TweenShake: TweenBase<Vector3, Transform>
  {
    public TweenShakeArgs ShakeArgs = new TweenShakeArgs();

    public override Vector3 Evaluate(float factor)
    {
      if (!IsPlaying)
      {
        return From;
      }
      float angle = factor * ShakeArgs.Vibrato * Mathf.PI * 2;
      float size = ShakeArgs.FadeOut ? 1 - factor : 1;
      Vector3 offset = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), Mathf.Sin(angle));
      return From + Vector3.Scale(ShakeArgs.Strength, offset) * size;
    }

    protected override void SetValue(Vector3 value)
    {
      Component.localPosition = value;
    }

    /// <summary>
    /// From keeps the resting position while the shake plays.
    /// </summary>
    public override void Play()
    {
      if (!IsPlaying)
      {
        From = Component.localPosition;
      }
      base.Play();
    }

    public override void Stop()
    {
      if (IsPlaying)
      {
        Component.localPosition = From;
      }
      base.Stop();
    }

    public static TweenShake Begin(TweenShake tween, GameObject go, TweenShakeArgs shakeArgs, float duration)
    {
      tween.Stop();
      tween.ShakeArgs = shakeArgs;
      tween.Duration = duration;
      tween.Play();
      return tween;
    }

    public static TweenShake Begin(GameObject go, TweenShakeArgs shakeArgs, float duration)
    {
      return Begin(go.GetOrAddComponent<TweenShake>(), go, shakeArgs, duration);
    }
  }
}
