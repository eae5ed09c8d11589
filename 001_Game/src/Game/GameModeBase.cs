/*
 * Runs one round of a match-three board: it sets up a level, steps through a loop of action
 * phases, decides win, fail or bonus play, and sends analytics. GameInit resets the state and
 * queues a first DropAndSupply phase. SetActionPhase is the single entry point for phase changes;
 * each phase body later calls it again, so control moves Match → DropAndSupply → Combo → Check →
 * Operate, with Refresh when no move is left. Every transition is deferred with Delay, so
 * animations finish before the next phase reads the board. MatchCore does the board work and
 * shares this instance through MatchCore.Game; Status holds the counters that decide the outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using Dorrimex.UI;
using Dorrimex.UI.Markup;
using Dorrimex.Analysis;
using Dorrimex.Net;
using GameClient;
using Dorrimex.Sound;
using Dorrimex.Util;
using Dorrimex.Security;

namespace Game
{
	/// <summary>
	/// Base game-mode component. The static Ins points at the most recently awakened instance, and
	/// several methods read Status through Ins rather than this.
	/// </summary>
	public class GameModeBase : MonoBehaviour
	{
		protected static GameModeBase _ins;

		/// <summary>
		/// Holds whatever Awake last stored; it is not cleared when that component is destroyed.
		/// </summary>
		public static GameModeBase Ins
		{
			get
			{
				return _ins;
			}
		}

		/// <summary>
		/// Replaced with a new GameStatus on each GameInit, so counters such as RefreshCount and
		/// MatchTurnCombo cover one play only.
		/// </summary>
		public GameStatus Status { get; set; }

		public virtual void Awake()
		{
			_ins = this;
		}

		/// <summary>
		/// The board accessors return the scene singletons on every call and cache nothing.
		/// </summary>
		public CandyBoard CandyBoard
		{
			get
			{
				return Game.CandyBoard.Ins;
			}
		}

		public TouchBoard TouchBoard
		{
			get
			{
				return TouchBoard.Ins;
			}
		}

		public FxBoard FxBoard
		{
			get
			{
				return FxBoard.Ins;
			}
		}

		public ScoreBoard ScoreBoard
		{
			get
			{
				return ScoreBoard.Ins;
			}
		}

		/// <summary>
		/// Exposed for other code; nothing in this class reads or writes it.
		/// </summary>
		public PropBase CurrentProp { get; set; }

		/// <summary>
		/// Outer state: Init, Gaming, Extra, Pause or Complete. SetActionPhase and ActionCheck do
		/// nothing unless it is Gaming or Extra.
		/// </summary>
		public GamePhase GamePhase { get; set; }

        /// <summary>
        /// Inner state within a turn. It changes only inside the deferred action in SetActionPhase,
        /// so it still shows the old phase until that delay has passed.
        /// </summary>
        public ActionPhase ActionPhase { get; set; }

        public cBool IsExtraPhase
        {
            get
            {
                return this.GamePhase == GamePhase.Extra;
            }
        }

		public GameMode Mode { get; set; }

		public LevelData Level { get; set; }

		/// <summary>
		/// PhaseTimer is zeroed on each phase change and advances only while GamePhase is Gaming.
		/// PhaseTime stores the phaseTime argument given for that phase.
		/// </summary>
		public float PhaseTimer { get; set; }

		public float TipTimer { get; set; }

		public float PhaseTime { get; set; }

		/// <summary>
		/// Checked by DropUpdate: the drop phase cannot end until this is back at zero. This class
		/// only resets it, in GameInit.
		/// </summary>
		public int CandyMoveCount { get; set; }

		/// <summary>
		/// Set only by the DropAlgorithmTest branch of ActionDropAndSupply. While true, DropUpdate
		/// runs on every frame spent in DropAndSupply.
		/// </summary>
		public bool IsDroping { get; set; }

        /// <summary>
        /// The order matters: MatchCore must be bound to this instance and the board before Status
        /// and the boards are set up. onDone runs straight after the hook, and the first
        /// DropAndSupply waits one frame. If onDone has not moved GamePhase to Gaming by then,
        /// SetActionPhase ignores that request.
        /// </summary>
        public virtual void GameInit(LevelData level, Action onDone = null)
        {
            GamePhase = GamePhase.Init;
            ActionPhase = ActionPhase.Operate;
            MatchCore.Game = this;
            MatchCore.CandyBoard = CandyBoard;
            this.Level = level;
            level.Init();
            this.Status = new GameStatus();
            this.Status.Init(this.Level);
            this.Status.Enable();
            this.TouchBoard.Init();
            this.CandyBoard.Init(this.Status);
            // Resets a pause left over from an earlier game, because GamePause sets timeScale to
            // 0.
            Time.timeScale = 1;
            this.CandyMoveCount = 0;
            this.IsDroping = false;
            OnGameInit();
            if (onDone != null)
                onDone();
            this.ExecuteNextFrame(() =>
            {
                Client.Event.Send(EventEnum.GameStausChange);
                this.SetActionPhase(ActionPhase.DropAndSupply, -1);
            });           
            GC.Collect();
        }

		/// <summary>
		/// Increments PlayCount on every start, restarts included, and logs the start with the
		/// step, time, star and target values at that moment.
		/// </summary>
		public virtual void GameStart()
		{
			this.Level.PlayCount++;
			GamePhase = GamePhase.Gaming;
			Client.Event.Send (EventEnum.GameStart, this.Level);
            AnalysisManager.Instance.Event("Level", "Level", Ins.Status.Level.GeneralIndex + 1, "Type", Ins.Status.Level.Type, 
                "State", "Start", "Step", Ins.Status.Step, "Time",Ins.Status.Time,"Star", Ins.Status.Star,"CollectType",this.GetTargetType(), "Collect",this.GetCurrentNum());
		}

		/// <summary>
		/// Leaving Operate calls MatchCore.BeforeMatch, and entering Operate calls AfterMatch;
		/// Operate to Operate calls neither. The wait is the larger of their returned times and
		/// zero, plus 0.01. For example, if BeforeMatch returns 0.3, the phase body runs after
		/// 0.31. The extra 0.01 keeps the wait above Delay's threshold, so no phase body ever runs
		/// within the caller's own call.
		/// </summary>
		public virtual void SetActionPhase(ActionPhase phase, float phaseTime = -1)
		{
			if (GamePhase != GamePhase.Gaming && GamePhase != GamePhase.Extra)
				return;

			float delayTime = 0;
			if (ActionPhase == ActionPhase.Operate && phase != ActionPhase.Operate)
			{
                float matchDelayTime = MatchCore.BeforeMatch();
                if (matchDelayTime > delayTime)
                    delayTime = matchDelayTime;
			}
			if (ActionPhase != ActionPhase.Operate && phase == ActionPhase.Operate)
			{
                float matchDelayTime = MatchCore.AfterMatch();
                if (matchDelayTime > delayTime)
                    delayTime = matchDelayTime;

			}

			Action setPhaseAction = () =>
			{
				// The phase, the timer reset and the dispatch happen together once the delay ends,
				// so each phase body sees its own fresh PhaseTimer.
				ActionPhase = phase;
				this.PhaseTimer = 0;
				this.PhaseTime = phaseTime;

				switch (phase)
				{
					case ActionPhase.Match:
						if (MatchLogger.DebugLog)
                        MatchLogger.Log(("Action Phase: ").ToMarkup(Color.white) + "Match");
					    this.ActionMatch();
						break;
					case ActionPhase.DropAndSupply:
						if (MatchLogger.DebugLog)
						MatchLogger.Log(("Action Phase: ").ToMarkup(Color.white) + "DropAndSupply");
						this.ActionDropAndSupply();
						break;
					case ActionPhase.Refresh:
						if (MatchLogger.DebugLog)
						MatchLogger.Log(("Action Phase: ").ToMarkup(Color.white) + "Refresh");
						this.ActionRefresh();
						break;
					case ActionPhase.Combo:
						if (MatchLogger.DebugLog)
						MatchLogger.Log(("Action Phase: ").ToMarkup(Color.white) + "Check Collect And Combo");
						this.ActionCombo();
						break;
					case ActionPhase.Switch:
						this.ActionSwitch();
						break;
					case ActionPhase.Check:
						if (MatchLogger.DebugLog)
						MatchLogger.Log(("Action Phase: ").ToMarkup(Color.white) + "Check");
						this.ActionCheck();
						break;
					case ActionPhase.Operate:
                        if (MatchLogger.DebugLog)
						MatchLogger.Log(("Action Phase: ").ToMarkup(Color.white) + "Operate");
						this.ActionOperate();
						break;
					default:
						break;
				}
			};

			delayTime += 0.01f;
            this.Delay(setPhaseAction, delayTime);
		}

		/// <summary>
		/// Removes every match found in one pass. It raises the collect events, counts combos and
		/// waits for the longest elimination animation before choosing the next phase.
		/// </summary>
		public void ActionMatch()
		{
			float maxDelayTime = 0;

			List<MatchActionBase> matchList = MatchCore.GetMatch();
			if (matchList.Count > 0)
			{
				// MatchTurnCombo counts non-empty match passes in the current turn, and
				// ActionOperate resets it. The sound index is MatchTurnCombo-2, so the first pass
				// is silent. With three combo sounds, passes 2, 3 and 4 play entries 0, 1 and 2,
				// and later passes play nothing.
				Status.MatchTurnCombo++;
                if (Status.MatchTurnCombo > 1 && Status.MatchTurnCombo <= GameSetting.Sound.SE_MatchCombo.Count + 1)
				{
		        	MonoSingleton<SfxManager>.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_MatchCombo[Status.MatchTurnCombo-2], 1f);
				}
			}

			for (int i = 0; i < matchList.Count; i++)
			{
				MatchActionBase matchAction = matchList [i];
				if (MatchLogger.DebugLog)
                {
                    var action = matchAction as MatchActionSpecialPairBase;
                    if (action != null)
                    {
                        MatchLogger.Log("Action : ".ToMarkup(Color.cyan) + "\t" 
                        + matchAction.Type.ToMarkup(Markup.Color(Color.white), Markup.Size(14)) + "\t"
						+ action.PairType.ToMarkup(Markup.Color(Color.white), Markup.Size(14)));
                    }
                    else
                    {
                        MatchLogger.Log("Action : ".ToMarkup(Color.cyan) + "\t" + matchAction.Type.ToMarkup(Markup.Color(Color.white), Markup.Size(14)));
                    }
                }
                Client.Event.Send(EventEnum.MatchAction, matchAction);
                if (MatchCore.CheckCollect(matchAction))
					Client.Event.Send (EventEnum.CollectMatch, matchAction);

                var matchSpecialPair = matchAction as MatchActionSpecialPairBase;
                // A special-pair action may raise both CollectMatch and CollectSpecialPair if it
                // counts toward both kinds of target.
                if (matchSpecialPair != null && MatchCore.CheckCollect(matchSpecialPair))
                    Client.Event.Send(EventEnum.CollectSpecialPair, matchSpecialPair);
                

                matchAction.Eliminate();
                if (matchAction.EnableCombo)
					Status.MatchCombo++;

				if (matchAction.Time > maxDelayTime)
				{
					maxDelayTime = matchAction.Time;
				}
			}

			// Runs once the animations end. Candies waiting for activation take priority, then
			// falling or refilling, then new matches. Only when none remain does the cascade end
			// in Combo.
			Action matchEnd = () => 
			{
				TouchBoard.Ins.ClearOperateStatus();

                List<CandyData> waitMatchCandys = MatchCore.GetCandies(candy => candy.IsActivedAndWiatForMatch);
                bool enableMatch = waitMatchCandys.Count > 0;
				if (enableMatch)
				{
					this.SetActionPhase(ActionPhase.Match);
					return;
				}

				// The matches are taken again here because elimination can create new ones without
				// leaving anything to drop.
				bool needDrop = MatchCore.GetDropableCandy().Count > 0;
				bool needSupply = MatchCore.CheckNeedSupply();
				bool enableMatchAgain = MatchCore.GetMatch().Count > 0;

				if (needDrop || needSupply)
					this.SetActionPhase(ActionPhase.DropAndSupply);
				else if (enableMatchAgain)
					this.SetActionPhase(ActionPhase.Match);
				else
					this.SetActionPhase(ActionPhase.Combo);
			};
			Delay(matchEnd, maxDelayTime + 0.01f);
		}

		/// <summary>
		/// In normal play MatchCore.DropAndSupply moves everything at once and returns a step
		/// count. The wait is (steps+1) × DropIntervialTime + 0.1; for example, 3 steps at 0.1
		/// gives 0.5 before AfterDrop. The test path returns right away and lets DropUpdate drive
		/// drops frame by frame instead.
		/// </summary>
		public void ActionDropAndSupply()
		{
			float dropDelayTime = 0;

			if (Client.Config.DropAlgorithmTest)
			{
				this.IsDroping = true;
				return;
			}

			int dropStepCount = MatchCore.DropAndSupply()+1;
			dropDelayTime = dropStepCount * GameSetting.Anime.DropIntervialTime;
			this.Delay(AfterDrop, dropDelayTime + 0.1f);
		}

		/// <summary>
		/// Runs when the player has no move left. The fifth refresh in one play fails the level if
		/// the target is not yet met.
		/// </summary>
		public void ActionRefresh()
		{
			this.Status.RefreshCount++;

			if (Status.RefreshCount >= 5 && !this.Status.LevelTargetComplete) {
				this.GameFailWithoutRestart ();
				return;
			}

			float noMoreMatchFxTime = GameSetting.Fx.NoMoreMatch.GetParticleTime ();
			FxBoard.Ins.SpawnFx (GameSetting.Fx.NoMoreMatch, Vector3.zero);
			SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_NoMatch, 1f);
			Delay (() =>
			{
				// An empty refresh result means no reshuffle was possible. Unless the target is
				// already met, the level fails here rather than looping.
				List<CandyData> refreshCandys = MatchCore.RefreshCandies();
                float refreshTime = 0;
                if (refreshCandys.Count ==0 && !Status.LevelTargetComplete)
				{
					GameFailWithoutRestart();
					return;
				}
				// Every candy is animated, and the longest animation time decides when to check
				// again. A reshuffle that makes a match goes to Match; otherwise it goes to Check,
				// which can ask for another Refresh.
				List<CandyData> candys = MatchCore.GetCandies (null, false, true);
				candys.ForEach (candyData =>
					{
						float time = MatchUtil.Refresh (candyData);
						if (time > refreshTime)
						{
							refreshTime = time;
						}
					});
				Delay (() => 
						{
							bool enableMatch = MatchCore.CheckMatch ();
							if (enableMatch)
							{
								this.SetActionPhase (ActionPhase.Match);
							}
							else
							{
								this.SetActionPhase (ActionPhase.Check);
							}
						}, refreshTime + 0.01f);
			}, noMoreMatchFxTime);
		}

		/// <summary>
		/// FindLast picks the last entry in list order for which either counter reaches its
		/// threshold. With EliminateCombo 3 and MatchCombo 1, an entry needing 2 eliminations
		/// qualifies, while one needing 6 eliminations or 3 matches does not. The counters reset
		/// whether or not an entry is found.
		/// </summary>
		public void ActionCombo()
		{
			float delayTime = 0;
			ComboSettingData combo = null;
			combo = GameSetting.Combo.Combos.FindLast(combo_ 
                                                     => this.Status.EliminateCombo >= combo_.EliminateCount 
                                                      || this.Status.MatchCombo >= combo_.MatchCount);
			if (combo != null)
			{
				// The effect is placed at the grid cell [4,4], so the board must have at least 5×5
				// cells.
				FxBoard.Ins.SpawnFx (combo.Fx, CandyBoard.Ins.Grids [4, 4].transform.position);
                SfxManager.Ins.PlayOneShot(SfxType.SE, combo.Se, 1f);
			}
			Status.MatchCombo = 0;
			Status.EliminateCombo = 0;
			// delayTime stays 0, so Delay calls SetActionPhase at once, and SetActionPhase adds
			// its own 0.01.
			Delay (() => SetActionPhase (ActionPhase.Check), delayTime);
		}

		/// <summary>
		/// Settles the end of a cascade. In Gaming the order is: no move → Refresh; target just met
		/// → celebrate, then PreGameExtra; level already complete → PreGameExtra; failed → complete
		/// and fail; otherwise finish the turn. In Extra it keeps matching until nothing is left,
		/// then wins.
		/// </summary>
		public virtual void ActionCheck()
		{
			float otherOperateDelayTime = 0;

			if (GamePhase != GamePhase.Gaming && GamePhase != GamePhase.Extra)
				return;

			if (GamePhase == GamePhase.Gaming)
			{
                if (!Status.LevelTargetComplete && !MatchCore.CheckMatchByMove())
				{
					SetActionPhase (ActionPhase.Refresh);
					return;
				}
				else if (Status.LevelTargetComplete && !Status.LevelComplete)
				{
                    // Recorded before the effect delay, because it depends on StepRemain at the
                    // moment the target was met.
                    Status.IsZeroStepComplete = Status.StepRemain == 0;
					FxBoard.Ins.SpawnFx (GameSetting.Fx.LevelComplete, Vector3.zero);
					SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_LevelComplete, 1f);
					float levelCompleteFxTime = GameSetting.Fx.LevelComplete.GetParticleTime ();
                    Delay(() => 
                          {
                              Status.LevelComplete = true;
                              PreGameExtra();
					      }, levelCompleteFxTime);
					return;
				}
				else if (Status.LevelComplete)
				{
					PreGameExtra();
					return;
				}
				else if (Status.LevelFail)
				{
					GameComplete ();
					GameFail ();
					return;
				}
				// The turn counter and MatchCore.OnTurnOver run only on a plain turn end. The
				// delay that OnTurnOver returns holds back the return to Operate.
				Status.Turn++;
				otherOperateDelayTime = MatchCore.OnTurnOver ();
				Delay (() => SetActionPhase (ActionPhase.Operate), otherOperateDelayTime);
			}

            else if(GamePhase == GamePhase.Extra)
			{
				bool enableMatch = MatchCore.CheckMatch ();
                List<CandyData> waitMatchCandys = MatchCore.GetCandies(candy => candy.IsActivedAndWiatForMatch);
                bool enableMatchWait = waitMatchCandys.Count > 0;

				if (enableMatch || enableMatchWait)
					SetActionPhase (ActionPhase.Match);
				else
				{
					GameComplete ();
					GameWin ();
					return;
				}
			}
            // Reached only when no branch returned: an ordinary turn end in Gaming, or a further
            // Match in Extra.
            OnGameStatusChange();
            Client.Event.Send(EventEnum.GameStausChange);
		}

		public void ActionSwitch()
		{
		}

		/// <summary>
		/// Checks again for an available move when control returns to the player, then clears
		/// MatchTurnCombo so the combo sounds restart next turn.
		/// </summary>
		public void ActionOperate()
		{
			if (!this.Status.LevelTargetComplete && !MatchCore.CheckMatchByMove ()) {
				SetActionPhase (ActionPhase.Refresh);
				return;
			}
            Status.MatchTurnCombo = 0;
		}

		/// <summary>
		/// Frame-driven drop used by the test path. Candies that are already moving are skipped, so
		/// Drop is called once per move.
		/// </summary>
		public virtual void DropUpdate()
		{
			if (!this.IsDroping)
				return;
			
			List<CandyData> allCandyDatas = MatchCore.GetCandies (null, true, true);

            List<CandyData> dropDownDatas = MatchCore.GetCandyDropDown (allCandyDatas, null, true);
            dropDownDatas.ForEach(candy =>
			{
				if (!candy.Item.IsMoving)
					candy.Item.Drop();
			});

            bool noDropDown = dropDownDatas.Count == 0;

            bool needSupply = MatchCore.CheckNeedSupply();

			// Sideways drops are considered only when nothing can fall straight down and no column
			// needs refilling. This keeps diagonal slides from racing vertical falls.
			List<CandyData> dropLeftRightDatas = noDropDown && !needSupply? MatchCore.GetCandyDropLeftRight(allCandyDatas, null, true) : null;
			if (dropLeftRightDatas != null)
				dropLeftRightDatas.ForEach(candy =>
					{
						if (!candy.Item.IsMoving)
							candy.Item.Drop();
					});

            // While any column needs supply, the frame spawns candies and returns before the end
            // check, so the phase can only finish after the refill stops.
            if (needSupply)
            {
                SupplyUpdate();
                return;
            }
				
			bool canDrop = dropDownDatas.Count > 0 || (dropLeftRightDatas != null && dropLeftRightDatas.Count > 0);
            bool isSupplying = CandyMoveCount != 0;
			if (!canDrop && !isSupplying)	//没掉落块并且补充完毕之后结束掉落
			{
                this.IsDroping = false;
				this.Delay(AfterDrop, 0.01f);
			}
		}

		/// <summary>
		/// Spawns at most one Normal candy per column on each call, placed at that column's top
		/// ground row. When called every frame, a column with several gaps fills over several
		/// frames.
		/// </summary>
		public void SupplyUpdate()
        {
            List<CandyData> supplyData = new List<CandyData>();
            for (int _x = 0; _x < Level.Width; _x++)
            {
                GroundData supplyTop = MatchCore.GetTopSupplyGround(_x);
                if (supplyTop != null)
                {
                    int _y = MatchCore.GetTopGround(_x).Y ;
                    CandyData candData = MatchCore.CreateCandyData(Level, MatchCandyType.Normal, -1, -1);
                    CandyItem item = MatchCore.SpawnCandyItem(candData, _x, _y);
                    item.SupplyDrop();
                    supplyData.Add(candData);
                }
            }
            // The whole batch goes to MatchCore together and then to the OnSupplyCandies hook, so
            // listeners see each frame's new candies as one list.
            MatchCore.SupplyDropItem(supplyData);
            MatchCore.SupplyPortableMultilayerBlockers(supplyData);
            OnSupplyCandies(supplyData);
		}



		/// <summary>
		/// Runs when a drop ends. Collectables that reached a collect spot restart the drop after
		/// EliminateTime, and candies marked WaitForNextTurn have the mark cleared and are matched
		/// at once. Otherwise the result is Match or Combo.
		/// </summary>
		public void AfterDrop()
		{
			if (MatchCore.CheckDropCollectAfterDrop())
			{
				Delay(() => SetActionPhase(ActionPhase.DropAndSupply), GameSetting.Anime.EliminateTime); 
				return;
			}

			List<CandyData> waitNextTurnMatchCandys = MatchCore.GetCandies(candy => candy.WaitForNextTurn, false, true);
			bool waitNextTurnMatch = waitNextTurnMatchCandys.Count > 0;
			if (waitNextTurnMatch)
			{
				waitNextTurnMatchCandys.ForEach(candy => candy.WaitForNextTurn = false);
				SetActionPhase(ActionPhase.Match);
				return;
			}

			bool enableMatch = MatchCore.CheckMatch();
            if (enableMatch)
                SetActionPhase(ActionPhase.Match);
            
            else
                SetActionPhase(ActionPhase.Combo);
		}




		public virtual void Update()
		{
            if (GamePhase == GamePhase.Gaming || GamePhase == GamePhase.Extra)
                GameUpdate();
		}

		/// <summary>
		/// Only Gaming advances PhaseTimer, Status.Time and TipTimer, so bonus play in Extra adds
		/// nothing to the recorded time. TipTimer keeps counting in every phase, so after a long
		/// cascade the tip can appear as soon as Operate is reached.
		/// </summary>
		public virtual void GameUpdate()
		{
            if (GamePhase == GamePhase.Gaming)
            {
			    PhaseTimer += Time.deltaTime;
                Status.Time += Time.deltaTime;

                TipTimer += Time.deltaTime;
                if (ActionPhase == ActionPhase.Operate && TipTimer >= (GameSetting.General.TipTimeWithoutOperatation))
                {
                    TipTimer = 0;
                    UIGame.Ins.ShowTip();
                }
            }
			// Drop frames also run in Extra, because bonus matches can still need refills.
			if (ActionPhase == ActionPhase.DropAndSupply)
				DropUpdate();
		}

		/// <summary>
		/// With timeScale at 0, Time.deltaTime is 0, so the timers in GameUpdate stop while paused.
		/// </summary>
		public virtual void GamePause()
		{
			GamePhase = GamePhase.Pause;
			Time.timeScale = 0f;
			Client.Event.Send (EventEnum.GamePause);
		}

		/// <summary>
		/// A phase body that fired during the pause returned early, because GamePhase was Pause. A
		/// pending Check is therefore queued again. GamePhase is set back to Gaming even if play
		/// was in Extra before the pause.
		/// </summary>
		public virtual void GameResume()
		{
			GamePhase = GamePhase.Gaming;
			if (ActionPhase == ActionPhase.Check)
				SetActionPhase (ActionPhase.Check);
			Time.timeScale = 1f;
			Client.Event.Send (EventEnum.GameResume);
			GC.Collect ();
		}

		/// <summary>
		/// The guard makes repeat calls harmless. GameFailWithoutRestart and the Check path may
		/// both reach it, but the event and Status.Disable happen only once.
		/// </summary>
		public virtual void GameComplete()
		{
			if (GamePhase == GamePhase.Complete)
				return;
			GamePhase = GamePhase.Complete;
			Client.Event.Send (EventEnum.GameComplete);
			this.Status.Disable();
		}

        /// <summary>
        /// Pending matches are finished first. Match leads back to Check, and then to this method
        /// again through the LevelComplete branch, until nothing is left and GameExtra starts.
        /// </summary>
        public virtual void PreGameExtra()
        {
            bool enableMatch = MatchCore.CheckMatch();
            List<CandyData> waitMatchCandys = MatchCore.GetCandies(candy => candy.IsActivedAndWiatForMatch);
            bool enableMatchWait = waitMatchCandys.Count > 0;

            if (enableMatch || enableMatchWait)
                SetActionPhase(ActionPhase.Match);
            else
                GameExtra();
        }


		public virtual void GameExtra()
		{
			if (GamePhase == GamePhase.Extra)
				return;
			if (MatchLogger.DebugLog)
				MatchLogger.Log(("Action Phase: ").ToMarkup(Color.white) + "Extra".ToMarkup(Color.yellow));
			// CompleteStep freezes the step count when bonus play begins, and GameWin reports it
			// instead of the current Step.
			Status.CompleteStep = Status.Step;

			GamePhase = GamePhase.Extra;
			Client.Event.Send (EventEnum.GameExtra);
			SetActionPhase (ActionPhase.Match);
		}

		public virtual void GameWin()
		{
			Client.Event.Send (EventEnum.GameWin);
            AnalysisManager.Instance.Event("Level", "Level", Ins.Status.Level.GeneralIndex + 1, "Type", Ins.Status.Level.Type, 
                "State", "Win", "Step", Ins.Status.CompleteStep, "Time",Ins.Status.Time,"Star", Ins.Status.Star,"CollectType",this.GetTargetType(), "Collect",this.GetCurrentNum());

		}

		public virtual void GameFail()
		{
			Client.Event.Send (EventEnum.GameFail);
            AnalysisManager.Instance.Event("Level", "Level", Ins.Status.Level.GeneralIndex + 1, "Type", Ins.Status.Level.Type, 
                "State", "Fail", "Step", Ins.Status.Step, "Time",Ins.Status.Time,"Star", Ins.Status.Star,"CollectType",this.GetTargetType(), "Collect",this.GetCurrentNum());

		}

		/// <summary>
		/// Differs from GameFail only in calling GameComplete first. ActionCheck's fail path does
		/// the same by calling GameComplete and then GameFail.
		/// </summary>
		public virtual void GameFailWithoutRestart()
		{
            GameComplete();
			Client.Event.Send (EventEnum.GameFail);
            AnalysisManager.Instance.Event("Level", "Level", Ins.Status.Level.GeneralIndex + 1, "Type", Ins.Status.Level.Type, 
                "State", "Fail", "Step", Ins.Status.Step, "Time",Ins.Status.Time,"Star", Ins.Status.Star,"CollectType",this.GetTargetType(), "Collect",this.GetCurrentNum());

		}

		public virtual void AfterGameWin()
		{

		}

		public virtual void AfterGameFail()
		{

		}

		/// <summary>
		/// Stops this component's coroutines and the board animations before setting up again, and
		/// passes GameStart as onDone. That way GamePhase is Gaming before the queued DropAndSupply
		/// runs. The analytics event comes after GameInit, so it reports the new Status.
		/// </summary>
		public virtual void GameRestart()
		{
		    if (Status != null)
                Status.Disable();
			StopAllCoroutines();
			CandyBoard.StopAllAnimas();
			ScoreBoard.StopAllAnimas();
			GameInit(Level, GameStart);
            AnalysisManager.Instance.Event("Level", "Level", Ins.Status.Level.GeneralIndex + 1, "Type", Ins.Status.Level.Type, 
                "State", "Restart", "Step", Ins.Status.Step, "Time",Ins.Status.Time,"Star", Ins.Status.Star,"CollectType",this.GetTargetType(), "Collect",this.GetCurrentNum());
		}

		/// <summary>
		/// Waits longer than 1e-6 go to ExecuteDelay and return its Coroutine. Anything shorter
		/// runs inside this call and returns null. A null action does nothing.
		/// </summary>
		public Coroutine Delay(Action action, float delayTime)
		{
            if (action == null)
                return null;

			if (delayTime > 1e-6f)
				return this.ExecuteDelay(() => action(), delayTime);
			else
				action();
            return null;
		}

		public Coroutine Wait(Action action, Func<bool> when)
		{
			return this.ExecuteWhen(action, when);
		}

		/// <summary>
		/// The static hooks start as empty delegates, so they can be invoked without a null check.
		/// Being static, an assigned handler stays in place across game-mode instances until it is
		/// replaced.
		/// </summary>
		static public Action OnGameInit = () => {};

		static public Action OnGameStatusChange = () => {};

		static public Action<bool> OnGameFinish = (bool b) => {};

		static public Action<List<CandyData>> OnSupplyCandies = (List<CandyData> b) => {};

		public virtual void Save()
		{
		}

		/// <summary>
		/// Destroys the current component, reuses or creates the GameObject named "Game", and
		/// attaches a new mode. Normal, Berth and any other value all get GameModeNormal.
		/// AddComponent runs Awake, which sets _ins; it is assigned again here before Mode is set.
		/// </summary>
		public static GameModeBase GetGameModeBase(GameMode mode)
		{
			if (_ins != null)
				Destroy (_ins);
			GameObject gameObject = GameObject.Find ("Game") ?? new GameObject ("Game");


			switch (mode) {
				case GameMode.Normal:
                _ins = gameObject.AddComponent<GameModeNormal>();
					break;
				case GameMode.Berth:
                default:
				    _ins = gameObject.AddComponent<GameModeNormal>();
					break;
			}
			_ins.Mode = mode;
			return _ins;
		}

        /// <summary>
        /// Builds "type_name_value_goal;" per target for analytics. The last 4 characters of the
        /// name are removed (a shorter name leaves nothing), and value is -1 when it does not apply.
        /// </summary>
        public string GetTargetType()
        {
            string targetType = string.Empty;
            foreach (var target in Ins.Status.Target)
            {
                if (target == null)
                    continue;

                string str = string.Empty;
                int value = -1;
                string strType = string.Empty;
                switch (target.Type)
                {
                    case LevelTargetType.Score:
                        str = "Score";
                        strType = "Score";
                        break;
                    case LevelTargetType.CollectCandyItem:
                        var levelTargetCollectCandyItem = target as LevelTargetCollectCandyItem;
                        str = levelTargetCollectCandyItem.CandyType.ToString();
                        value = levelTargetCollectCandyItem.CandyValue;
                        strType = "Candy";
                        break;
                    case LevelTargetType.CollectBlockItem:
                        var levelTargetCollectBlockItem = target as LevelTargetCollectBlockItem;
                        str = levelTargetCollectBlockItem.BlockType.ToString();
                        value = levelTargetCollectBlockItem.BlockValue;
                        strType = "Block";
                        break;
                    case LevelTargetType.CollectHiddenItem:
                        var levelTargetCollectDropItem = target as LevelTargetCollectDropItem;
                        str = levelTargetCollectDropItem.CandyType.ToString();
                        value = levelTargetCollectDropItem.CandyValue;
                        strType = "Hidden";
                        break;
                    case LevelTargetType.CollectMatch:
                        var levelTargetCollectMatch = target as LevelTargetCollectMatch;
                        str = levelTargetCollectMatch.MatchActionType.ToString();
                        value = -1;
                        strType = "Match";
                        break;
                    case LevelTargetType.CollectSpecialPair:
                        var levelTargetCollectSpecialPair = target as LevelTargetCollectSpecialPair;
                        str = levelTargetCollectSpecialPair.MatchCandyType1.ToString() + levelTargetCollectSpecialPair.MatchCandyType2.ToString();
                        value = -1;
                        strType = "SpecialPair";
                        break;
                    case LevelTargetType.None:
                        str = string.Empty;
                        break;
                }
                // A Score target with Count 5000 gives "Score_S_-1_5000;". A None target leaves
                // the type and name empty, giving "__-1_" followed by the count.
                targetType += strType +"_"+ str.Remove(Mathf.Max(str.Length -4,0)) + "_" + value + "_" + target.Count + ";";
            }
            return targetType;
        }

        /// <summary>
        /// Builds the same per-target string as GetTargetType, but ends each entry with the current
        /// Value instead of the goal Count.
        /// </summary>
        public string GetCurrentNum()
        {
            string collectNum = string.Empty;
            foreach (var target in Ins.Status.Target)
            {
                if (target == null)
                    continue;

                string str = string.Empty;
                int value = -1;
                string strType = string.Empty;
                switch (target.Type)
                {
                    case LevelTargetType.Score:
                        str = "Score";
                        strType = "Score";
                        break;
                    case LevelTargetType.CollectCandyItem:
                        var levelTargetCollectCandyItem = target as LevelTargetCollectCandyItem;
                        str = levelTargetCollectCandyItem.CandyType.ToString();
                        value = levelTargetCollectCandyItem.CandyValue;
                        strType = "Candy";
                        break;
                    case LevelTargetType.CollectBlockItem:
                        var levelTargetCollectBlockItem = target as LevelTargetCollectBlockItem;
                        str = levelTargetCollectBlockItem.BlockType.ToString();
                        value = levelTargetCollectBlockItem.BlockValue;
                        strType = "Block";
                        break;
                    case LevelTargetType.CollectHiddenItem:
                        var levelTargetCollectDropItem = target as LevelTargetCollectDropItem;
                        str = levelTargetCollectDropItem.CandyType.ToString();
                        value = levelTargetCollectDropItem.CandyValue;
                        strType = "Hidden";
                        break;
                    case LevelTargetType.CollectMatch:
                        var levelTargetCollectMatch = target as LevelTargetCollectMatch;
                        str = levelTargetCollectMatch.MatchActionType.ToString();
                        value = -1;
                        strType = "Match";
                        break;
                    case LevelTargetType.CollectSpecialPair:
                        var levelTargetCollectSpecialPair = target as LevelTargetCollectSpecialPair;
                        str = levelTargetCollectSpecialPair.MatchCandyType1.ToString() + levelTargetCollectSpecialPair.MatchCandyType2.ToString();
                        value = -1;
                        strType = "SpecialPair";
                        break;
                    case LevelTargetType.None:
                        str = string.Empty;
                        break;
                }
                collectNum += strType +"_"+ str.Remove(Mathf.Max(str.Length -4,0)) + "_" + value + "_" + target.Value + ";";
            }
            return collectNum;
        }
	}

    /// <summary>
    /// The self-typed generic keeps a separate static instance for each mode type. This typed Ins
    /// hides the base one, so callers get the subclass without a cast.
    /// </summary>
    public abstract class GameModeBase<T> : GameModeBase where T : GameModeBase<T>
    {
        protected GameModeBase()
        {
        }

        private static T _instance;

        public new static T Ins
        {
            get { return _instance; }
        }

        /// <summary>
        /// Sets both the base _ins and the typed instance. OnDestroy clears only the typed one.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            _instance = this as T;
        }

        public virtual void OnDestroy()
        {
            _instance = null;
        }
    }
}
