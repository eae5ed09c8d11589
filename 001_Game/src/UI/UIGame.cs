/*
 * Game screen panel that connects the board components to game events and starts levels. While it
 * is enabled it listens for score, elimination and status events. Score and elimination events are
 * sent again as a status change, and each status change refreshes the target display at the end of
 * the frame. When disabled it drops these listeners and returns every pooled candy, score and
 * effect object. It also shows move hints and, when switched on, plays moves by itself for
 * testing.
 */
using UnityEngine;
using Game;
using Dorrimex;
using Dorrimex.UI;
using Dorrimex.Util;
using GameClient;
using UnityEngine.UI;
using Dorrimex.Sound;
using Dorrimex.AD;
using Dorrimex.Analysis;

namespace UI
{
    public class UIGame : UIBehaviour<UIGame>
    {

        public CandyBoard CandyBoard;
        public TouchBoard TouchBoard;
        public FxBoard FxBoard;
        public ScoreBoard ScoreBoard;

        public UIGameStatus UIStatus;

        public override void Awake()
        {
            base.Awake();
        }
        public override void Enable()
        {
            base.Enable();

            // The music fades in to full volume or to silence, depending on the player's BGM
            // toggle, so for a player with music off the track still runs at 0.
            SfxManager.Ins.PlayBGM(GameSetting.Sound.BGM_Game, true, 1f,PlayerData.Ins.VolumeBGM.Value?1f:0f);
            if (Client.Config.TestLevel)
            {
                UIController.Ins.Tip.Back();
            }
        }

        private void OnEnable()
        {
            // Each listener is removed again in OnDisable, so re-enabling the panel does not add
            // duplicates.
            Client.Event.AddListener(EventEnum.GameStausChange, RefreshStatus);
            Client.Event.AddListener(EventEnum.ScoreChange, OnGameStatusChange);
            Client.Event.AddListener(EventEnum.EliminateCandy, OnGameStatusChange);
        }
        private void OnDisable()
        {
            if (Client.Event != null)
            {
                Client.Event.RemoveListener(EventEnum.GameStausChange, RefreshStatus);
                Client.Event.RemoveListener(EventEnum.ScoreChange, OnGameStatusChange);
                Client.Event.RemoveListener(EventEnum.EliminateCandy, OnGameStatusChange);
            }

            // Pooled board, score and effect objects are all returned each time the screen is
            // disabled.
            CandyBoard.ItemPool.DespawnAll();
            ScoreBoard.ScorePool.DespawnAll();
            FxBoard.FxPool.DespawnAll();
        }

        public void OnGameStatusChange(EventEnum eventType, params object[] args)
        {
            // Score and elimination events are passed on as a status change, so RefreshStatus
            // handles all three through one event.
            Client.Event.Send(EventEnum.GameStausChange);
        }

        public void GameStart(LevelData level)
        {
            // Called before GameModeBase.Ins is read on the next line; its return value is not
            // used. GameStart is passed as the callback of GameInit.
            GameModeBase.GetGameModeBase(GameMode.Normal);

            GameModeBase.Ins.GameInit(level, GameModeBase.Ins.GameStart);
        }

        public void GameRestart()
        {
            GameModeBase.Ins.GameRestart();
        }

        public void RefreshStatus()
        {
            RefreshStatus(EventEnum.GameStausChange);
        }

        public void RefreshStatus(EventEnum eventType, params object[] args)
        {
            // Queues the target refresh to run at the end of the current frame, not at once.
            this.ExecuteEndOfFrame(() => UIStatus.FreshTarget());
        }

        public void ShowTip()
        {
            if (GameSetting.General.EnableTip)
            {
                // During a guide the highlighted guide candies are hinted. Otherwise the candies
                // of the first match a move can make are hinted.
                if (GameModeBase.Ins.Status.IsInGuideProcess)
                {
                    var candylist = MatchCore.GetCandies(candy => candy.IsGuideHighlightCandy);
                    for (int i = 0; i < candylist.Count; i++)
                    {
                        var item = candylist[i].Item;
                        item.Tip();
                    }
                }
                else
                {
                    var list = MatchCore.GetMatchByMove();
                    // A null or empty list means no move can make a match, and then no hint is
                    // shown.
                    if (list != null && list.Count > 0)
                    {
                        var match = list.First();
                        for (int i = 0; i < match.Items.Length; i++)
                        {
                            var item = match.Items[i].Item;
                            item.Tip();
                        }
                    }
                }
            }
        }

        //Test
        public void Update()
        {
            // While switched on, this runs only in the Gaming phase during the Operate action
            // phase. Each such frame it matches the first two entries of the moveable-candy list,
            // timed by StopwatchUtil.TestOnce.
            if (_testAutoPlay)
            {
                var game = GameModeBase.Ins;
                if (game.GamePhase != GamePhase.Gaming) return;
                if (game.ActionPhase == ActionPhase.Operate)
                {
                    Dorrimex.DebugTool.StopwatchUtil.TestOnce(() =>
                    {
                        var list = MatchCore.GetMoveableCandies();
                        if (list.Count > 0)
                        {
                            TouchBoard.Ins.Match(list[0].Item, list[1].Item, true);
                        }
                    });
                }
            }
        }
        bool _testAutoPlay;
        public void TestAutoPlay()
        {
            // Each call switches auto-play on or off.
            _testAutoPlay = !_testAutoPlay;
        }
    }
}
