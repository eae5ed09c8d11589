/*
 * Turns pointer input on the board into candy swaps. UIEventListener events are handled here and
 * passed on to the CandyItem or Image under the pointer. Down picks a candy, and Drag fixes a
 * direction once the pointer has moved past a screen-scaled threshold, then tries one swap with
 * the neighbouring candy. Match animates that swap: a valid swap records MatchCore.From and
 * MatchCore.To, switches the data and moves the game to the Match phase, while an invalid swap
 * bounces back to Operate. Touches are ignored unless CanTouch holds.
 */
using Dorrimex.UI;
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UI.UIGame;
using Dorrimex.Analysis;
using Dorrimex.Sound;
using UI;
using GameClient;

namespace Game
{
    public class TouchBoard : MonoSingleton<TouchBoard>
    {
        private UIEventListener _uiEvent;
        public UIEventListener UIEvent
        {
            get
            {
                if (_uiEvent == null)
                {
                    _uiEvent = UIEventListener.Get(gameObject);
                }
                return _uiEvent;
            }
        }
        public GameModeBase Game => GameModeBase.Ins;
        /// <summary>
        /// Handlers are wired once here, and multi-touch is disabled. The drag threshold of 15 px
        /// is given for a 720-wide screen and scaled by the actual width: at 1080 px the rate is
        /// 1.5, which makes the threshold 22.5 px.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            UIEvent.onDrag += Drag;
            UIEvent.onUp += Up;
            UIEvent.onDown += Down;
            UIEvent.onExit += Exit;
            UIEvent.onClick += Click;
            Input.multiTouchEnabled = false;
            _screenAdaptRate = Screen.width * 1f / 720f;
            _dragCheckLength *= _screenAdaptRate;
        }
        /// <summary>
        /// Clears any drag in progress and the recorded swap pair, which MatchActionBase reads
        /// through From and To.
        /// </summary>
        public void Init()
        {
            CurrentItem = null;
            IsDraging = false;
            MatchCore.From = null;
            MatchCore.To = null;
        }
        public void Update()
        {
            // A second finger during a drag ends that drag as if it were released.
            if (Input.touchCount > 1 && CurrentItem != null && IsDraging)
            {
                Up(CurrentItem.gameObject, null);
            }
        }
        public CandyItem CurrentItem
        {
            get;
            set;
        }
        public bool IsDraging
        {
            get;
            set;
        }
        public bool CanTouch
        {
            get
            {
                // Input is accepted only while the game is playing, waiting for an operation, and
                // the level target is not yet complete.
                return Game.GamePhase == GamePhase.Gaming && Game.ActionPhase == ActionPhase.Operate && !Game.Status.LevelTargetComplete;
            }
        }

        private Vector3 _mousePosStart;
        private Vector3 _mousePosEnd;
        private MatchDirectionType _dragDirection;
        private float _dragCheckLength = 15f;
        private float _screenAdaptRate = 1;

        public void Click(GameObject go, PointerEventData data)
        {
            _uiEvent.PassEvent<IPointerClickHandler, Image>(data, ExecuteEvents.pointerClickHandler, true);
        }

        public void Down(GameObject go, PointerEventData data)
        {
            if (!CanTouch)
            {
                return;
            }
            CurrentItem = null;
            _mousePosStart = Input.mousePosition;
            // The callback runs for the CandyItem that receives the down event. If a drag is still
            // active it is ended instead, so no new candy is picked on that press.
            _uiEvent.PassEvent<IPointerDownHandler, CandyItem>(data, ExecuteEvents.pointerDownHandler, true, (cell) =>
            {
                if (CurrentItem != null && IsDraging)
                {
                    Up(CurrentItem.gameObject, data);
                    return;
                }
                CurrentItem = cell;
                IsDraging = true;
                CurrentItem.transform.SetAsLastSibling();
                _dragDirection = MatchDirectionType.None;
            });
        }

        /// <summary>
        /// Ends the press through Exit, which clears IsDraging.
        /// </summary>
        public void Up(GameObject go, PointerEventData data)
        {
            if (!CanTouch)
            {
                return;
            }
            _mousePosEnd = Input.mousePosition;
            _uiEvent.PassEvent<IPointerUpHandler, CandyItem>(data, ExecuteEvents.pointerUpHandler, true, (cell) =>
            {

            });
            Exit(go, data);
        }

        public void Drag(GameObject go, PointerEventData data)
        {
            if (!CanTouch)
            {
                return;
            }
            _mousePosEnd = Input.mousePosition;
            if (CurrentItem != null && IsDraging)
            {
                float dragLength = Vector3.Distance(_mousePosStart, _mousePosEnd);
                // The direction is fixed once, the first time the drag passes the threshold, so
                // later wobble cannot change the axis.
                if (dragLength > _dragCheckLength && _dragDirection == MatchDirectionType.None)
                {
                    _dragDirection = MatchCore.GetDirection(_mousePosStart, _mousePosEnd);
                }
                if (dragLength > _dragCheckLength)
                {
                    var direction = MatchDirectionType.None;
                    // Only the sign along the fixed axis is used afterwards. Fixed horizontal with
                    // end.x − start.x = −30 gives Left, even if the pointer has since moved
                    // further vertically.
                    if (_dragDirection == MatchDirectionType.Left || _dragDirection == MatchDirectionType.Right)
                    {
                        if ((_mousePosEnd.x - _mousePosStart.x) > 0)
                        {
                            direction = MatchDirectionType.Right;
                        }
                        else
                        {
                            direction = MatchDirectionType.Left;
                        }
                    }
                    else if (_dragDirection == MatchDirectionType.Up || _dragDirection == MatchDirectionType.Down)
                    {
                        if ((_mousePosEnd.y - _mousePosStart.y) > 0)
                        {
                            direction = MatchDirectionType.Up;
                        }
                        else
                        {
                            direction = MatchDirectionType.Down;
                        }
                    }
                    var candy = MatchCore.GetNeighbourCandy(CurrentItem.Data, direction);
                    if (candy != null)
                    {
                        // During a guide, only a swap between two candies both marked as guide
                        // candies is allowed. Any other swap returns and keeps the drag alive.
                        if (GameModeBase.Ins.Status.IsInGuideProcess)
                        {
                            if (!CurrentItem.Data.IsGuideOperateCandy || !candy.IsGuideOperateCandy)
                            {
                                return;
                            }
                        }
                        // Either candy's ground may lock operation. A locked swap plays only the
                        // wrong-match sound.
                        bool canOperate = !CurrentItem.Ground.Data.LockOperate && !candy.Ground.LockOperate;
                        if (canOperate)
                        {
                            var canMatch = MatchCore.CheckMatchByMove(CurrentItem.Data, direction);
                            Match(CurrentItem, candy.Item, canMatch);
                        }
                        else
                        {
                            SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_WrongMatch, 1);
                        }
                    }
                    // Cleared whether or not a neighbour existed, so each press attempts at most
                    // one swap.
                    IsDraging = false;
                }
            }

            _uiEvent.PassEvent<IDragHandler, CandyItem>(data, ExecuteEvents.dragHandler, true, (cell) =>
            {

            });
        }

        /// <summary>
        /// Does not check CanTouch, so a drag is always ended when the pointer leaves or is
        /// released.
        /// </summary>
        public void Exit(GameObject go, PointerEventData data)
        {
            if (CurrentItem != null && IsDraging)
            {
                IsDraging = false;
            }
            _uiEvent.PassEvent<IPointerExitHandler, CandyItem>(data, ExecuteEvents.pointerExitHandler, true, (cell) =>
            {

            });
        }

        /// <summary>
        /// Returns the delay until the swap settles, or 0 for a null or identical pair, without
        /// changing phase. A wrong swap moves both candies out and back. With MatchWrongTime 0.2,
        /// time = 0.41, Operate is restored at 0.42, and 0.42 is returned.
        /// </summary>
        public float Match(CandyItem candy1, CandyItem candy2, bool canMatch)
        {
            if (candy1 == null || candy2 == null || candy1 == candy2)
            {
                return 0;
            }
            Game.SetActionPhase(ActionPhase.Switch);
            float time = 0;
            if (!canMatch)
            {
                SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_WrongMatch, 1);
                var pos1 = candy1.transform.position;
                var pos2 = candy2.transform.position;
                var moveTime = GameSetting.Anime.MatchWrongTime;
                TweenPosition.Begin(candy1.AnimaTweenPos, candy1.gameObject, pos2, moveTime, GameSetting.Anime.MatchWrongCurve, true);
                TweenPosition.Begin(candy2.AnimaTweenPos, candy2.gameObject, pos1, moveTime, GameSetting.Anime.MatchWrongCurve, true);
                GameModeBase.Ins.Delay(() =>
                {
                    candy1.AnimaTweenPos.Stop();
                    TweenPosition.Begin(candy1.AnimaTweenPos, candy1.gameObject, pos1, moveTime, GameSetting.Anime.MatchWrongCurve, true);
                    candy2.AnimaTweenPos.Stop();
                    TweenPosition.Begin(candy2.AnimaTweenPos, candy2.gameObject, pos2, moveTime, GameSetting.Anime.MatchWrongCurve, true);
                }, moveTime + 0.01f);
                time += moveTime * 2 + 0.01f;
                Game.Delay(() =>
                {
                    Game.SetActionPhase(ActionPhase.Operate);
                }, time + 0.01f);
            }
            else
            {
                var pos1 = candy1.transform.position;
                var pos2 = candy2.transform.position;
                time = GameSetting.Anime.MatchCorrectTime;
                TweenPosition.Begin(candy1.AnimaTweenPos, candy1.gameObject, pos2, time, GameSetting.Anime.MatchCorrectCurve, true);
                TweenPosition.Begin(candy2.AnimaTweenPos, candy2.gameObject, pos1, time, GameSetting.Anime.MatchCorrectCurve, true);
                // The board data changes only after the swap animation. From and To are set first
                // so that MatchCore.OnOperate and the MatchActionBase checks see this swap as the
                // move. A step is counted, and RefreshCount is reset.
                GameModeBase.Ins.Delay(() =>
                {
                    MatchCore.From = candy1.Data;
                    MatchCore.To = candy2.Data;
                    MatchCore.Switch(candy1.Data, candy2.Data, false);
                    GameModeBase.Ins.Status.RefreshCount = 0;
                    Game.Status.Step++;
                    Client.Event.Send(GameClient.EventEnum.MatchOperate, candy1, candy2);
                    // Analytics are only sent for GeneralIndex 0 and 1, reported as levels 1 and
                    // 2.
                    if (GameModeBase.Ins.Status.Level.GeneralIndex < 2)
                    {
                        AnalysisManager.Instance.Event("LevelStep", "Level", GameModeBase.Ins.Status.Level.GeneralIndex + 1, "Step", GameModeBase.Ins.Status.Step);
                    }
                    MatchCore.OnOperate();
                    Game.SetActionPhase(ActionPhase.Match);
                }, time);
            }
            time += 0.01f;
            return time;
        }

        public void ClearOperateStatus()
        {
            MatchCore.From = null;
            MatchCore.To = null;
        }

        /// <summary>
        /// Swaps the data immediately and enters Match after the animation, whatever the result.
        /// Clearing From and To then means IsMoveAction is false, so only Auto- and Drop-triggered
        /// matches can fire.
        /// </summary>
        public float Switch(CandyItem candy1, CandyItem candy2, bool force = false)
        {
            Game.SetActionPhase(ActionPhase.Switch);
            var pos1 = candy1.transform.position;
            var pos2 = candy2.transform.position;
            var time = GameSetting.Anime.MatchCorrectTime;
            TweenPosition.Begin(candy1.AnimaTweenPos, candy1.gameObject, pos2, time, GameSetting.Anime.MatchCorrectCurve, true);
            TweenPosition.Begin(candy2.AnimaTweenPos, candy2.gameObject, pos1, time, GameSetting.Anime.MatchCorrectCurve, true);
            MatchCore.Switch(candy1.Data, candy2.Data, false);
            Game.Delay(() =>
            {
                Game.SetActionPhase(ActionPhase.Match);
                MatchCore.From = null;
                MatchCore.To = null;
            }, time);
            time += 0.01f;
            return time;
        }
    }
}
