/*
 * Base classes that turn elapsed time into a 0–1 progress factor and apply it to a component
 * value. Factor advances RunTime by the frame's time step, waits out StartDelay, handles the end
 * behaviour of each PlayType, then applies the ease and the Curve. The generic subclass's
 * TweenUpdate maps NowFactor through Evaluate and passes the result to SetValue. Play, Stop and
 * their variants change playback state and register or unregister the instance with
 * TweenManager.Ins. Lifecycle methods auto-play according to AutoPlay unless Control or Trigger is
 * set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenBase: MonoBehaviour
  {
    public string Tag;
    public PlayType PlayType;
    public EaseType EaseType;
    public AnimationCurve Curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
    public float Duration = 1;
    public float StartDelay;
    protected float DelayTimer;
    protected bool IsDelay;
    public AutoPlayType AutoPlay;
    public UpdateType UpdateType;
    public bool TimeScale = true;

    public AUIControlType Control;
    public AUITriggerType Trigger;

    private GameObject _target;

    public GameObject Target
    {
      // Falls back to this component's own GameObject when no target was assigned, and caches it.
      get { return _target ?? (_target = gameObject); }
      internal set { _target = value; }
    }
    public float RunTime { get; protected set; }
    public bool IsPlaying { get; protected set; }
    public bool IsPlayBackword { get; protected set; }
    public int PlayCount { get; protected set; }
    internal bool IsInGroup;

    protected float DeltaTime
    {
      // Uses the fixed step for FixedUpdate and Time.smoothDeltaTime otherwise; with TimeScale off
      // the unscaled variant is used, so the tween keeps moving while Time.timeScale is 0.
      get { return UpdateType == UpdateType.FixedUpdate ? TimeScale ? Time.fixedDeltaTime : Time.fixedUnscaledDeltaTime : TimeScale ? Time.smoothDeltaTime : Time.unscaledDeltaTime; }
    }

    public float NowFactor { get; internal set; }

    public virtual float Factor()
    {
      // Cleared first so that the grouped and delay paths both leave NowFactor at 0,
      // which is the value TweenUpdate reads instead of the return value.
      NowFactor = 0;
      if (IsInGroup)
      {
        return NowFactor;
      }
      if (DelayTimer < StartDelay)
      {
        // The delay counts up before RunTime moves, and the factor stays 0 meanwhile, so the value
        // sits at From.
        DelayTimer += DeltaTime;
        return 0;
      }
      float run = DeltaTime;
      // Example: Duration 2, RunTime 1.5 and a step of 0.1 give 1.6 going forward (factor 0.8) or
      // 1.4 going backward (factor 0.7).
      RunTime += IsPlayBackword ? -run : run;
      // A near-zero Duration is not divided by: the tween is at its end at once (at its start when
      // playing backward), so it ends as its PlayType says.
      float factor = Mathf.Abs(Duration) < 0.000001f ? (IsPlayBackword ? 0 : 1) : RunTime / Duration;
      // The end behaviour belongs to playback: a stopped or paused tween that is only set (SetStart,
      // SetEnd, SetProgress) takes the value and neither restarts nor fires its events.
      if (IsPlaying)
      {
        switch (PlayType)
        {
          case PlayType.Once:
            if (factor >= 1)
            {
              Stop();
            }
            // Playing backward, Once stops on reaching the start instead of the end.
            if (factor <= 0 && IsPlayBackword)
            {
              Stop();
            }
            break;//Once
          case PlayType.RepeatForever:
          case PlayType.Loop:
            if (factor >= 1)
            {
              // Restart goes through Stop, so in the generic subclass OnFinish and then OnStart fire
              // on every lap, and the delay is skipped because Stop marks it as elapsed for non-Once
              // types.
              PlayCount++;
              Restart();
            }
            break;//Loop
          case PlayType.PingPong:
            if (factor >= 1)
            {
              // PlayBackword snaps RunTime to Duration and reverses direction; reaching 0 again
              // counts one round trip.
              PlayBackword();
            }
            if (factor <= 0)
            {
              PlayCount++;
              Restart();
            }
            break;//PingPong
          case PlayType.PingPongOnce:
            if (factor >= 1)
            {
              PlayBackword();
            }
            if (factor <= 0)
            {
              PlayCount++;
              // PlayCount is at least 1 right after the increment, so the first return to the start
              // always stops the tween.
              if (PlayCount >= 1)
              {
                Stop();
              }
            }
            break;//PingPongOnce   
        }
      }

      // Overshoot past either end is clamped before easing, so a factor of 1.05 becomes 1.
      factor = Mathf.Clamp01(factor);
      //曲线后补
      factor = TweenEaseUtil.Lerp(EaseType, 0, 1, factor);
      if (Curve != null)
      {
        factor = Curve.Evaluate(factor);
      }
      NowFactor = factor;
      return factor;
    }


    public virtual void SetProgress(float progress)
    {
      float value = Mathf.Clamp01(progress);
      // Example: Duration 2 and progress 0.25 give RunTime 0.5. TweenUpdate then runs Factor,
      // which can add one more step, or hold the factor at 0 while a delay is pending.
      RunTime = Duration * value;
      TweenUpdate();
    }

    public virtual void SetStart()
    {
      RunTime = 0;
      TweenUpdate();
    }
    public virtual void SetEnd()
    {
      RunTime = Duration;
      TweenUpdate();
    }

    public virtual void SetTarget(GameObject target)
    {
      Target = target;
    }

    public abstract void TweenUpdate();

    /// <summary>
    /// All three update entry points apply the tween only for their own UpdateType, only while
    /// playing, outside a group and with an active target, so each tween is applied at most once
    /// per update type.
    /// </summary>
    public virtual void UpdateBehaviour()
    {
      if (Target == null || !Target.activeSelf)
      {
        return;
      }

      if (!IsPlaying || IsInGroup)
      {
        return;
      }
      if (UpdateType == UpdateType.Update)
      {
        TweenUpdate();
      }
    }

    public virtual void LateUpdateBehaviour()
    {
      if (Target == null || !Target.activeSelf)
      {
        return;
      }
      if (!IsPlaying || IsInGroup)
      {
        return;
      }
      if (UpdateType == UpdateType.LateUpdate)
      {
        TweenUpdate();
      }
    }

    public virtual void FixedUpdateBehaviour()
    {
      if (Target == null || !Target.activeSelf)
      {
        return;
      }
      if (!IsPlaying || IsInGroup)
      {
        return;
      }
      if (UpdateType == UpdateType.FixedUpdate)
      {
        TweenUpdate();
      }
    }

    public virtual void Play()
    {
      // Play continues from the current RunTime and does not reset it; Stop or SetStart rewind it.
      enabled = true;
      IsPlaying = true;
      IsPlayBackword = false;
      TweenManager.Ins.Add(this);
    }

    public virtual void PlayBackword()
    {
      enabled = true;
      // Jumps to the end so that the whole range is played back.
      RunTime = Duration;
      IsPlayBackword = true;
      IsPlaying = true;
      TweenManager.Ins.Add(this);

    }

    public virtual void PlayBackwordImmediately()
    {
      // Reverses from the current position, and jumps to the end only when the tween is already at
      // the start.
      if (RunTime <= 0.000001f)
      {
        RunTime = Duration;
      }
      enabled = true;
      IsPlayBackword = true;
      IsPlaying = true;
      TweenManager.Ins.Add(this);

    }

    public virtual void Pause()
    {
      // Keeps RunTime and the manager registration, so a later Play continues from here.
      IsPlaying = false;
    }

    public virtual void Stop()
    {
      enabled = false;
      // For Once the delay is rewound, so the next Play waits for it again; looping types mark it
      // as already elapsed.
      DelayTimer = PlayType == PlayType.Once ? 0 : StartDelay;
      RunTime = 0;
      IsPlaying = false;
      IsPlayBackword = false;
      TweenManager.Ins.Remove(this);
    }

    public virtual void Restart()
    {
      Stop();
      Play();
    }

    [System.Serializable]
    public class OnStartEvent : UnityEvent { }

    [System.Serializable]
    public class OnFinishEvent : UnityEvent { }

    public virtual void Awake()
    {
      Target = gameObject;
      if (!Application.isPlaying)
      {
        return;
      }

      PlayCount = 0;

      if (AutoPlay != AutoPlayType.None)
      {
        // Auto-played tweens apply their start value here in Awake, before any delay or first
        // frame.
        SetStart();
      }
      if (Control != AUIControlType.None || Trigger != AUITriggerType.None)
      {
        // Any Control or Trigger setting clears AutoPlay, so OnEnable and Start never auto-play
        // either.
        AutoPlay = AutoPlayType.None;
      }
      if (AutoPlay == AutoPlayType.Awake && Control == AUIControlType.None && Trigger == AUITriggerType.None)
      {
        Play();
      }



    }

    public virtual void OnEnable()
    {
      if (!Application.isPlaying)
      {
        return;
      }
      if (AutoPlay == AutoPlayType.Enable && Control == AUIControlType.None && Trigger == AUITriggerType.None)
      {
        Play();
      }
    }

    public virtual void Start()
    {
      if (!Application.isPlaying)
      {
        return;
      }

      if (AutoPlay == AutoPlayType.Start && Control == AUIControlType.None && Trigger == AUITriggerType.None)
      {
        Play();
      }
    }

    public virtual void OnDisable()
    {

    }

    public virtual void OnDestroy()
    {
      // Guards against a null manager instance before unregistering.
      if (TweenManager.Ins != null)
      {
        TweenManager.Ins.Remove(this);
      }
    }

    public virtual void Reset()
    {
      Target = gameObject;
      PlayType = PlayType.Once;
      EaseType = EaseType.Linear;
      if (!Application.isPlaying)
      {
        // The curve is replaced only outside play mode.
        Curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
      }
      Duration = 1;
      StartDelay = 0;
      DelayTimer = 0;
      IsDelay = false;
      AutoPlay = AutoPlayType.None;
      TimeScale = true;
      UpdateType = UpdateType.Update;
    }
  }

  public abstract class TweenBase<TValue>: TweenBase
  {
    public TValue From;
    public TValue To;

    protected abstract void SetValue(TValue value);

    public override void Reset()
    {
      base.Reset();
      From = default(TValue);
      To = default(TValue);
    }
  }

  public abstract class TweenBase<TValue, TComponent>: TweenBase<TValue> where TComponent: Component
  {
    [FormerlySerializedAs("onStart")]
    [SerializeField]
    public OnStartEvent OnStart = new OnStartEvent();
    [FormerlySerializedAs("onFinish")]
    [SerializeField]
    public OnFinishEvent OnFinish = new OnFinishEvent();

    private TComponent _component;

    public TComponent Component
    {
      // Fetched lazily from Target, which can differ from this GameObject after SetTarget; Awake
      // instead fills it from this component's own GameObject, and SetTarget clears it.
      get { return _component ?? (_component = Target.GetComponent<TComponent>()); }
      internal set { _component = value; }
    }

    public abstract TValue Evaluate(float factor);

    public override void Awake()
    {
      base.Awake();
      Component = GetComponent<TComponent>();
    }

    public override void SetTarget(GameObject target)
    {
      base.SetTarget(target);
      Component = null;
    }

    public override void Play()
    {
      base.Play();
      OnStart.Invoke();
    }

    public override void Stop()
    {
      base.Stop();
      // Factor calls Stop at the ends and Restart calls it for every loop, so OnFinish fires on
      // each lap and not only when playback completes.
      OnFinish.Invoke();
    }

    public override void TweenUpdate()
    {
      // Factor leaves its result in NowFactor, which is read next, mapped through Evaluate and
      // written to the component by SetValue.
      Factor();
      SetValue(Evaluate(NowFactor));
    }

    public virtual void SetNowFrom()
    {

    }

    public virtual void SetNowTo()
    {

    }

    public virtual void SetFromNow()
    {

    }

    public virtual void SetToNow()
    {

    }
  }

}
