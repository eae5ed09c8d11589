/*
 * Shows one candy on the board. Its properties read and write straight through to its CandyData,
 * and its sprite is chosen from GameSetting by type and value. It also drives drop, bounce, shake,
 * tip and effect animations. When a drop's animation starts, MatchCore.MoveTo moves the data to
 * the target ground. IsMoving and GameModeBase.Ins.CandyMoveCount track the running tween until
 * DropFinish. MovePoint wraps a cell coordinate and works out its board position and ground on
 * demand. Editor gizmos draw the queued move path.
 */
using Dorrimex.UI;
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    using UI;

    /// <summary>
    /// 移动的位置
    /// </summary>
    public struct MovePoint
    {
        /// <summary>
        /// Cell coordinates, with no bounds check when they are set.
        /// </summary>
        public int X;
        public int Y;

        /// <summary>
        /// Computed from the board singleton on every read. The board's Vector2 result becomes a
        /// Vector3 with z set to 0.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                return CandyBoard.Ins.CalcCellPosition(X, Y);
            }
        }

        public GroundData Ground
        {
            get
            {
                // Out-of-range coordinates, such as Y = -1 or Y equal to Level.Height, return
                // null. Callers can compare the result with null instead of indexing outside the
                // array.
                if (X < 0 || X >= GameModeBase.Ins.Level.Width || Y < 0 || Y >= GameModeBase.Ins.Level.Height)
                {
                    return null;
                }

                return GameModeBase.Ins.Status.Ground[X, Y];
            }
        }
    }

    /// <summary>
    /// The properties in the Data region use Data directly, so they are only valid after Init has
    /// set it. Setting X or Y changes the data's coordinates, not the transform.
    /// </summary>
    public class CandyItem : CellItem<CandyData>
    {
        public Transform Renderer;
        public Transform CountDown;

        public Image Icon;
        public Text CountDownValue;

        /// <summary>
        /// Set when Drop or SupplyDrop starts a tween and cleared by DropFinish. Both methods
        /// ignore calls while it is true.
        /// </summary>
        public bool IsMoving;
        /// <summary>
        /// The cell most recently chosen as the destination by Drop or SupplyDrop.
        /// </summary>
        public MovePoint Target;

        #region Data

        public override int X
        {
            get
            {
                return Data.X;
            }

            set
            {
                Data.X = value;
            }
        }

        public override int Y
        {
            get
            {
                return Data.Y;
            }

            set
            {
                Data.Y = value;
            }
        }

        public int Value
        {
            get
            {
                return Data.Value;
            }

            set
            {
                Data.Value = value;
            }
        }

        public MatchCandyType Type
        {
            get
            {
                return Data.Type;
            }

            set
            {
                Data.Type = value;
            }
        }

        public CandyStatusType Status
        {
            get
            {
                return Data.Status;
            }

            set
            {
                Data.Status = value;
            }
        }

        public MatchAxisType Axis
        {
            get
            {
                return Data.Axis;
            }

            set
            {
                Data.Axis = value;
            }
        }

        public bool IsEliminated
        {
            get
            {
                return Data.IsEliminated;
            }

            set
            {
                Data.IsEliminated = value;
            }
        }

        public bool WaitForNextTurn
        {
            get
            {
                return Data.WaitForNextTurn;
            }

            set
            {
                Data.WaitForNextTurn = value;
            }
        }

        public bool IsActived
        {
            get
            {
                return Data.IsActived;
            }

            set
            {
                Data.IsActived = value;
            }
        }

        public Color Color
        {
            get
            {
                return Data.Color;
            }
        }

        public GameStatus GameStatus { get { return GameModeBase.Ins.Status; } }
        public GroundItem Ground { get { return CandyBoard.Ins.Grids[X, Y]; } }

        #endregion Data

        #region Item

        public CanvasGroup CanvasGroup { get; set; }

        /// <summary>
        /// Data.Item is set after base.Init so the data can reach its view. SetRender comes next
        /// because it reads X, Y and Type from Data. IsMoving is cleared so a reused item starts
        /// idle.
        /// </summary>
        public override void Init(CandyData data)
        {
            base.Init(data);

            Data.Item = this;

            SetRender();

            IsMoving = false;
        }

        /// <summary>
        /// Alpha is restored to 1 because Tip fades it to 0. A locked cell hides the renderer and
        /// skips sprite selection.
        /// </summary>
        public void SetRender()
        {
            CanvasGroup.alpha = 1;

            bool lockCandy = GameStatus.Ground[X, Y].Lock;

            Renderer.gameObject.SetActive(!lockCandy);

            if (lockCandy)
            {
                return;
            }

            // The Colorful and CountDown lists are indexed by Value directly. DropItem and
            // PortableMultilayerBlocker use Value - 1, so for those types Value 1 reads entry 0. A
            // striped candy whose axis is neither horizontal nor vertical keeps its previous
            // sprite.
            switch (Data.Type)
            {
                case MatchCandyType.Normal:
                    if (!Data.CountDown)
                    {
                        Icon.sprite = GameSetting.Sprite.Colorful[Data.Value].Sprite;
                    }
                    else
                    {
                        Icon.sprite = GameSetting.Sprite.CountDown[Data.Value].Sprite;
                    }

                    break;
                case MatchCandyType.Striped:
                    if (Axis == MatchAxisType.Horizontal)
                    {
                        Icon.sprite = GameSetting.Sprite.Colorful[Data.Value].StripeH;
                    }
                    else if (Axis == MatchAxisType.Vertical)
                    {
                        Icon.sprite = GameSetting.Sprite.Colorful[Data.Value].StripeV;
                    }
                    break;
                case MatchCandyType.Wrapped1:
                    Icon.sprite = GameSetting.Sprite.Colorful[Data.Value].Wrapped1;
                    break;
                case MatchCandyType.Wrapped2:
                    Icon.sprite = GameSetting.Sprite.Colorful[Data.Value].Wrapped2;
                    break;
                case MatchCandyType.ColorBomb:
                    Icon.sprite = GameSetting.Sprite.ColorBomb.Sprite;
                    break;
                case MatchCandyType.DropItem:
                    Icon.sprite = GameSetting.Sprite.DropItem[Data.Value - 1].Sprite;
                    break;
                case MatchCandyType.PortableMultilayerBlocker:
                    Icon.sprite = GameSetting.Sprite.PortableMultilayerBlocker[Data.Value - 1].Sprite;
                    break;
            }

            // The countdown badge shows only for a Normal candy with the CountDown flag set. In
            // every other case it is hidden, so a reused item does not keep a stale badge.
            if (Data.Type == MatchCandyType.Normal && Data.CountDown)
            {
                CountDown.gameObject.SetActive(true);
                CountDownValue.text = Data.CountDownValue.ToString();
            }
            else
            {
                CountDown.gameObject.SetActive(false);
            }
        }

        #endregion Item

        #region Anime

        // 位置动画
        public TweenPosition AnimaTweenPos { get; set; }
        // 队列位置动画
        public TweenQueuePositon AnimaTweenQueuePos { get; set; }
        // 缩放动画
        public TweenScale AnimaTweenScale { get; set; }
        // 抖动动画
        public TweenShake AnimaTweenShake { get; set; }
        // 抖动动画
        public TweenShake AnimaTweenShakeActive { get; set; }
        // 透明度动画
        public TweenCanvasGroupAlpha AnimaTweenAlpha { get; set; }

        /// <summary>
        /// Pointer handlers are subscribed once here. The tweens are fetched by name, and the
        /// active-state shake is set to repeat forever with a duration of 1. MovePosList is created
        /// here so MovePosition and the gizmos always have a list to use.
        /// </summary>
        public void Awake()
        {
            CanvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();


            UIEvent.onDown += Down;
            UIEvent.onUp += Up;
            UIEvent.onDrag += Drag;
            UIEvent.onExit += Exit;

            // Anima
            AnimaTweenPos = this.GetOrAddTween<TweenPosition>("Anime_Pos");
            AnimaTweenQueuePos = this.GetOrAddTween<TweenQueuePositon>("Anime_QueuePos");
            AnimaTweenScale = this.GetOrAddTween<TweenScale>("Anime_Scale");
            AnimaTweenShake = this.GetOrAddTween<TweenShake>("Anime_Shake");
            AnimaTweenAlpha = this.GetOrAddTween<TweenCanvasGroupAlpha>("Anima_Alpha");
            AnimaTweenShakeActive = this.GetOrAddTween<TweenShake>("Anime_ShakeActive");

            AnimaTweenShakeActive.Reset();
            AnimaTweenShakeActive.ShakeArgs = GameSetting.Anime.CandyActiveShakeArgs;
            AnimaTweenShakeActive.Duration = 1;
            AnimaTweenShakeActive.PlayType = PlayType.RepeatForever;

            this.SetAllAnimeTarget(gameObject);
            MovePosList = new List<Vector3>();
        }

        /// <summary>
        /// Stops every tween so an item that is enabled again does not resume earlier animations.
        /// </summary>
        public void OnEnable()
        {
            this.StopAllAnimas();
        }

        /// <summary>
        /// Returns every MatchParticle found under this item to the FxBoard pool.
        /// </summary>
        public void OnDisable()
        {
            DespawnAllSubFx();
        }

        public void Update()
        {
        }

        // 移动队列
        public List<Vector3> MovePosList { get; set; }

        // 等待数量
        public int WaitStepCount { get; set; }

        /// <summary>
        /// Empties the move queue and resets WaitStepCount. Call it before queuing a new path,
        /// because MovePosition leaves the start point it prepended in the list.
        /// </summary>
        public void ClearMoveStatus()
        {
            MovePosList.Clear();
            WaitStepCount = 0;
        }

        /// <summary>
        /// Animates along MovePosList and returns the time this takes. With one point it runs a
        /// single tween over one interval. With two or more it prepends the current position and
        /// uses one interval per segment: 3 queued points become 4, giving 3 intervals. An empty
        /// list starts no tween and returns 0.
        /// </summary>
        public float MovePosition(bool dropBounce = true)
        {
            float intervalTime = GameSetting.Anime.DropIntervialTime;
            float totalTime = 0;

            // Computed before the start point is prepended. With one point it compares that point
            // to the current position; with two or more it compares the first queued point to the
            // last. A bounce only follows a real change of place.
            bool hasDrop = MovePosList.Count > 0
                          && (MovePosList.Count > 1 && MovePosList.First() != MovePosList.Last() || MovePosList.Count == 1 && MovePosList.First() != transform.position);
            if (MovePosList.Count == 1)
            {
                totalTime = intervalTime;
                TweenPosition.Begin(AnimaTweenPos, gameObject, MovePosList.First(), totalTime, GameSetting.Anime.DropCurve);
            }
            else if (MovePosList.Count >= 2)
            {
                MovePosList.Insert(0, transform.position);
                totalTime = intervalTime * (MovePosList.Count - 1);
                TweenQueuePositon.Begin(AnimaTweenQueuePos, gameObject, MovePosList, totalTime, GameSetting.Anime.DropCurve);
            }

            // The bounce is delayed by totalTime, so it begins when the path animation ends.
            if (hasDrop && dropBounce)
            {
                DropBounce(totalTime);
            }

            return totalTime;
        }

        /// <summary>
        /// Moves the candy one drop step. If the current ground is a teleporter entrance linked to
        /// the target ground, the move is split into two half-interval tweens. The first runs from
        /// the entrance cell toward the cell at Y + 1. The second starts slightly after halfTime
        /// and runs from the exit's Y - 1 cell into the exit.
        /// </summary>
        public void Drop()
        {
            if (!CheckCanDrop())
            {
                return;
            }
            if (IsMoving)
            {
                return;
            }

            // GetDropPoint uses the first non-null ground that MatchDrop reports.
            Target = GetDropPoint();

            if (Ground.Data.IsTeleporterEnter && Ground.Data.Teleporter == Target.Ground)
            {
                var trans = this.transform;
                GroundData enterGround = Ground.Data;
                GroundData exit = Ground.Data.Teleporter;

                float halfTime = GameSetting.Anime.DropIntervialTime / 2f;

                Vector2 startPos = CandyBoard.Ins.CalcCellPosition(enterGround.X, enterGround.Y);
                Vector2 endPos = CandyBoard.Ins.CalcCellPosition(enterGround.X, enterGround.Y + 1);

                AnimaTweenPos.WorldSpace = false;
                Tween.Position(AnimaTweenPos, transform, startPos, endPos, halfTime);

                // The data moves to the exit before the animation ends, so game logic sees the
                // candy at the exit while it is still shown entering.
                MatchCore.MoveTo(Data, Target.Ground);

                GameModeBase.Ins.Delay(() =>
                {
                    startPos = CandyBoard.Ins.CalcCellPosition(exit.X, exit.Y - 1);
                    endPos = CandyBoard.Ins.CalcCellPosition(exit.X, exit.Y);

                    AnimaTweenPos.WorldSpace = false;
                    Tween.Position(AnimaTweenPos, trans, startPos, endPos, halfTime);

                    // DropFinish is attached only to the second half, so IsMoving and the move
                    // count stay set across both halves.
                    AnimaTweenPos.OnFinish.AddListener(DropFinish);
                }, halfTime + 0.01f);
            }
            else
            {
                Vector2 startPos = CandyBoard.Ins.CalcCellPosition(X, Y);
                Vector3 endPos = Target.Position;

                AnimaTweenPos.WorldSpace = false;
                Tween.Position(AnimaTweenPos, transform, startPos, endPos, GameSetting.Anime.DropIntervialTime);

                AnimaTweenPos.OnFinish.AddListener(DropFinish);

                // MoveTo runs only when the target lies inside the level; otherwise the candy is
                // only animated.
                if (Target.Ground != null)
                {
                    MatchCore.MoveTo(Data, Target.Ground);
                }
            }

            IsMoving = true;
            // Paired with the decrement in DropFinish. The counter shows how many candy drops are
            // still animating.
            GameModeBase.Ins.CandyMoveCount++;
        }

        /// <summary>
        /// Animates a candy that is already at its own cell. It starts one row below, at Y - 1, and
        /// slides into X, Y. The data is not moved, and Target is set to the candy's own cell.
        /// </summary>
        public void SupplyDrop()
        {
            if (IsMoving)
            {
                return;
            }
            Target = GetDropPoint(X, Y);

            Vector2 startPos = CandyBoard.Ins.CalcCellPosition(X, Y - 1);
            Vector2 endPos = CandyBoard.Ins.CalcCellPosition(X, Y);
            transform.position = startPos;

            AnimaTweenPos.WorldSpace = false;
            Tween.Position(AnimaTweenPos, transform, startPos, endPos, GameSetting.Anime.DropIntervialTime);

            AnimaTweenPos.OnFinish.AddListener(DropFinish);

            IsMoving = true;
            GameModeBase.Ins.CandyMoveCount++;
        }

        /// <summary>
        /// All OnFinish listeners are removed so that a later tween on the same component does not
        /// call DropFinish again and decrement the counter twice.
        /// </summary>
        public void DropFinish()
        {
            IsMoving = false;
            GameModeBase.Ins.CandyMoveCount--;
            AnimaTweenPos.OnFinish.RemoveAllListeners();
        }

        /// <summary>
        /// Asks MatchDrop whether this candy's data can fall.
        /// </summary>
        public bool CheckCanDrop()
        {
            MatchDrop drop = MatchDrop.GetDrop(Data, true);
            return drop.CanDrop;
        }

        /// <summary>
        /// First throws when every entry is null, so this should only be called after CheckCanDrop
        /// has returned true.
        /// </summary>
        public MovePoint GetDropPoint()
        {
            MatchDrop drop = MatchDrop.GetDrop(Data, true);

            GroundData droppableGround = drop.DropableGroundList.First(ground => ground != null);

            MovePoint point = new MovePoint
            {
                X = droppableGround.X,
                Y = droppableGround.Y
            };

            return point;
        }

        public MovePoint GetDropPoint(int x, int y)
        {
            MovePoint point = new MovePoint
            {
                X = x,
                Y = y
            };

            return point;
        }

        /// <summary>
        /// After the delay, it snaps to the last queued point unless the test flag is set, and
        /// stops the queue, position and scale tweens. It then tweens position toward one unit up
        /// and scale toward 2x. The configured curves shape how far each tween actually goes.
        /// </summary>
        public void DropBounce(float delayTime = 0)
        {
            Action func = delegate ()
            {
                if (!GameClient.Client.Config.DropAlgorithmTest)
                {
                    transform.position = MovePosList.Last();
                }
                transform.ResetLocalScale();
                AnimaTweenQueuePos.Stop();
                AnimaTweenPos.Stop();
                AnimaTweenScale.Stop();
                TweenPosition.Begin(AnimaTweenPos, gameObject, gameObject.transform.position + Vector3.up, GameSetting.Anime.DropBounceTime, GameSetting.Anime.DropBouncePosCurve);
                TweenScale.Begin(AnimaTweenScale, gameObject, Vector3.one * 2, GameSetting.Anime.DropBounceTime, GameSetting.Anime.DropBounceScaleCurve);
            };

            GameModeBase.Ins.Delay(func, delayTime);
        }

        /// <summary>
        /// Stops any running shake so the new one starts from the beginning.
        /// </summary>
        public void Shake(TweenShakeArgs shakeArgs, float duration)
        {
            AnimaTweenShake.Stop();
            TweenShake.Begin(AnimaTweenShake, gameObject, shakeArgs, duration);
        }

        /// <summary>
        /// Fades alpha from 1 to 0 and scale from 1 to 0 over TipTime, shaped by the two curves.
        /// SetRender restores the alpha but does not restore the scale.
        /// </summary>
        public void Tip()
        {
            float time = GameSetting.Anime.TipTime;

            Tween.CanvasAlpha(AnimaTweenAlpha, CanvasGroup, 1, 0, time, GameSetting.Anime.TipAlphaCurve);
            Tween.Scale(AnimaTweenScale, transform, Vector3.one, Vector3.zero, time, GameSetting.Anime.TipScaleCurve);
        }

        #endregion Anime

        #region UI

        public void Down(GameObject go, UnityEngine.EventSystems.PointerEventData data)
        {
        }

        public void Up(GameObject go, UnityEngine.EventSystems.PointerEventData data)
        {
        }

        public void Drag(GameObject go, UnityEngine.EventSystems.PointerEventData data)
        {
        }

        public void Exit(GameObject go, UnityEngine.EventSystems.PointerEventData data)
        {
        }

        #endregion UI

        #region Fx

        /// <summary>
        /// Effects spawn at the ground item's world position, not at the candy's, so a candy in
        /// mid-drop still spawns them at its cell. This overload also passes a transform on to
        /// FxBoard.
        /// </summary>
        public void SpawnFx(GameObject prefab, Transform trans, float rotation = 0, float delayTime = 0, int sortingOffset = 10)
        {
            Vector3 pos = Ground.transform.position;
            FxBoard.Ins.SpawnFx(prefab, trans, pos, rotation, delayTime, sortingOffset);
        }

        public void SpawnFx(GameObject prefab, float rotation = 0, float delayTime = 0, int sortingOffset = 10)
        {
            Vector3 pos = Ground.transform.position;
            FxBoard.Ins.SpawnFx(prefab, pos, rotation, delayTime, sortingOffset);
        }

        /// <summary>
        /// Unlike the other spawn methods, this one passes the candy's own transform instead of a
        /// position.
        /// </summary>
        public void SpawnLoopFx(GameObject prefab, float rotation = 0, float delayTime = 0, int sortingOffset = 10)
        {
            FxBoard.Ins.SpawnLoopFx(prefab, transform, rotation, delayTime, sortingOffset);
        }

        public void SpawnMoveFx(GameObject prefab, Vector3 to, float duration, AnimationCurve curve, float delayTime = 0, int sortingOffset = 10)
        {
            Vector3 pos = Ground.transform.position;
            FxBoard.Ins.SpawnMoveFx(prefab, pos, to, duration, curve, delayTime, sortingOffset);
        }

        /// <summary>
        /// Finds the MatchParticle components under this item and returns each one to the FxBoard
        /// pool.
        /// </summary>
        public void DespawnAllSubFx()
        {
            MatchParticle[] fxs = transform.GetComponentsInChildren<MatchParticle>();
            foreach (MatchParticle item in fxs)
            {
                FxBoard.Ins.FxPool.Despawn(item.gameObject);
            }
        }
        #endregion Fx

        /// <summary>
        /// The item name is colored with the candy's color and followed by a tab and the data's
        /// text.
        /// </summary>
        public override string ToString()
        {
            return name.ToMarkup(Color) + "\t" + Data;
        }

        #region Debug

        /// <summary>
        /// When the item is selected, the path is drawn in full color with larger cubes. Each
        /// segment gets a line and a cube at its end point; paths of fewer than 2 points are
        /// skipped.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            if (MovePosList == null || (MovePosList.Count < 2))
            {
                return;
            }

            Gizmos.color = Color;
            for (int i = 0; i < MovePosList.Count - 1; i++)
            {
                Vector3 p1 = MovePosList[i];
                Vector3 p2 = MovePosList[i + 1];
                Gizmos.DrawLine(p1, p2);
                Gizmos.DrawCube(p2, Vector3.one * 0.1f);
            }
        }

        void OnDrawGizmos()
        {
            if (MovePosList == null || (MovePosList.Count < 2))
            {
                return;
            }

            // Multiplying by 0.6 also scales alpha, so the path of an unselected item draws dimmer
            // and more transparent.
            Gizmos.color = Color * 0.6f;
            for (int i = 0; i < MovePosList.Count - 1; i++)
            {
                Vector3 p1 = MovePosList[i];
                Vector3 p2 = MovePosList[i + 1];
                Gizmos.DrawLine(p1, p2);
                Gizmos.DrawCube(p2, Vector3.one * 0.05f);
            }
        }
        #endregion Debug
    }
}
