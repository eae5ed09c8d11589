/*
 * Settings of a tween: how it repeats, its ease, when it starts by itself, which frame message
 * drives it, and which screen change or pointer event plays it.
 */
namespace Dorrimex.UI.Tween
{
  public enum PlayType
  {
    Once,
    Loop,
    PingPong,
    PingPongOnce,
    RepeatForever,
  }

  public enum EaseType
  {
    Linear,
  }

  public enum AutoPlayType
  {
    None,
    Awake,
    Enable,
    Start,
  }

  public enum UpdateType
  {
    Update,
    LateUpdate,
    FixedUpdate,
  }

  public enum AUIControlType
  {
    None,
    Show,
    Hide,
    ShowHide,
  }

  public enum AUITriggerType
  {
    None,
    Enter,
    Leave,
    Hover,
    Down,
    Up,
    Click,
    DoubleClick,
  }
}
