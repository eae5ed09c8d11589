/*
 * Drives every playing tween: each frame message calls the matching behaviour method of every
 * registered tween, which applies it only when its UpdateType fits. The manager object is made on
 * first use and kept across scenes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public class TweenManager : MonoBehaviour
  {
    private static TweenManager _ins;

    public static TweenManager Ins
    {
      get
      {
        if (_ins == null)
        {
          var go = new GameObject("TweenManager");
          DontDestroyOnLoad(go);
          _ins = go.AddComponent<TweenManager>();
        }
        return _ins;
      }
    }

    private readonly List<TweenBase> _tweens = new List<TweenBase>();

    public void Add(TweenBase tween)
    {
      if (!_tweens.Contains(tween))
      {
        _tweens.Add(tween);
      }
    }

    public void Remove(TweenBase tween)
    {
      _tweens.Remove(tween);
    }

    public void Update()
    {
      // A copy is walked, since a tween that ends stops itself and leaves the list meanwhile.
      foreach (var tween in _tweens.ToArray())
      {
        if (tween != null) tween.UpdateBehaviour();
      }
    }

    public void LateUpdate()
    {
      foreach (var tween in _tweens.ToArray())
      {
        if (tween != null) tween.LateUpdateBehaviour();
      }
    }

    public void FixedUpdate()
    {
      foreach (var tween in _tweens.ToArray())
      {
        if (tween != null) tween.FixedUpdateBehaviour();
      }
    }

    public void OnDestroy()
    {
      if (_ins == this) _ins = null;
    }
  }
}
