// Plays a level as the Player does: boots through the start prefab in test-level mode and swipes
// board cells by their screen positions, then lets the board settle; taps and reads the screens.
using System;
using System.Collections.Generic;
using System.IO;
using CrossAd.Server;
using GameClient;

namespace Tests
{
    public static class Play
    {
        /// <summary>Boots straight into the level file (a Resources path).</summary>
        public static CrossAdServer Level(string path)
        {
            var server = Boot.TestLevel(path);
            Settle();
            return server;
        }

        public static GameModeBase Mode => GameModeBase.Ins;
        public static GameStatus Status => GameModeBase.Ins.Status;
        public static CandyData Candy(int x, int y) => Status.Candy[x, y];
        public static GroundData Ground(int x, int y) => Status.Ground[x, y];

        /// <summary>
        /// Drags from cell (x, y), y counted from the top row, one cell towards dir, then settles
        /// (running eachFrame after every frame). The random refills after it are seeded, so a swipe
        /// plays out the same way every run.
        /// </summary>
        public static void Swipe(int x, int y, MatchDirectionType dir, Action eachFrame = null)
        {
            UnityEngine.Random.InitState(x * 10 + y);
            Vector2 from = Engine.CenterOf(CandyBoard.Ins.Grids[x, y].gameObject);
            Vector2 by = dir == MatchDirectionType.Left ? new Vector2(-1, 0) : dir == MatchDirectionType.Right ? new Vector2(1, 0) : dir == MatchDirectionType.Up ? new Vector2(0, 1) : new Vector2(0, -1);
            Engine.Drag(from, from + by * 80);
            Settle(30, eachFrame);
        }

        /// <summary>Swipes the guided pair during a guide, else the first move the game itself finds.</summary>
        public static void AnyMove()
        {
            var pair = Status.IsInGuideProcess ? MatchCore.GetCandies(c => c.IsGuideOperateCandy) : MatchCore.GetMoveableCandies();
            Swipe(pair[0].X, pair[0].Y, MatchCore.GetDirection(pair[0].Item, pair[1].Item));
        }

        /// <summary>Collects the first argument of every event of that kind from now on.</summary>
        public static List<object> Record(EventEnum kind)
        {
            var list = new List<object>();
            Client.Event.AddListener(kind, (e, args) => list.Add(args.Length > 0 ? args[0] : e));
            return list;
        }

        /// <summary>Taps an active object as a player would: by name or path suffix (e.g. "UIRate/Panel/CloseBtn").</summary>
        public static void Tap(string path)
        {
            var go = Engine.Find(path);
            Assert.True(go != null, "nothing active at " + path);
            Engine.Tap(Engine.CenterOf(go));
        }

        /// <summary>Keeps what the program logs (Debug.Log) from now on, for the rest of the run.</summary>
        public static StringWriter Log()
        {
            var log = new StringWriter();
            Console.SetOut(log);
            return log;
        }

        /// <summary>How many of the [Analysis] lines in the log (with IsDebug on) start with that text.</summary>
        public static int Analysed(StringWriter log, string line) => log.ToString().Split('\n').Count(l => l.StartsWith("<color=green>[Analysis]</color>\t" + line));

        public static bool Shown(string name) => Engine.Find(name) != null;

        public static string Text(string path) => Engine.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>The map's shown button of the level at that index.</summary>
        public static UILevelBtn Button(int index) => UnityEngine.Object.FindObjectsOfType<UILevelBtn>().First(b => b.gameObject.activeInHierarchy && b.Level.GeneralIndex == index);

        /// <summary>Plays moves until the level is won or lost and its screen shows.</summary>
        public static void PlayOut()
        {
            for (int i = 0; i < 40 && Mode.GamePhase == GamePhase.Gaming; i++) AnyMove();
            Engine.Advance(2);
        }

        /// <summary>From the map (all levels open) through the play menu of the level at that index.</summary>
        public static void OpenLevel(int index)
        {
            var level = GameSetting.Level.LevelDatas[index];
            Engine.Tap(Engine.CenterOf(UnityEngine.Object.FindObjectsOfType<UILevelBtn>().First(b => b.Level == level).gameObject));
            Engine.Advance(0.5f);
            Assert.Same(level, UIMenuPlay.Ins.Level);
        }

        /// <summary>Level 10 (Level/1_9) is won by one swipe; the result screen is closed again.</summary>
        public static void WinLevel10()
        {
            OpenLevel(9);
            Tap("UIMenuPlay/Panel/PlayBtn");
            Settle();
            Swipe(4, 7, MatchDirectionType.Down);
            Engine.Advance(3);
            Assert.Same(UILevelComplete.Ins, UIController.Ins.Current);
            Tap("UILevelComplete/Panel/CloseBtn");
            Engine.Advance(1);
            if (Shown("UIRateView")) Tap("UIRateView/Panel/CloseBtn");
        }

        /// <summary>Restarts the level from the pause screen, as a player does in test-level mode.</summary>
        public static void Restart()
        {
            Tap("Top/Pause");
            Tap("Btns/RestartBtn");
            Settle();
        }

        /// <summary>Runs frames until the board waits for a move (or the game is over) for half a second.</summary>
        public static void Settle(float most = 30, Action eachFrame = null)
        {
            int still = 0;
            for (float t = 0; t < most && still < 30; t += 1f / 60)
            {
                Engine.Frame();
                eachFrame?.Invoke();
                var mode = GameModeBase.Ins;
                bool waiting = mode != null && (mode.GamePhase == GamePhase.Gaming && mode.ActionPhase == ActionPhase.Operate && mode.CandyMoveCount == 0 || mode.GamePhase == GamePhase.Complete);
                still = waiting ? still + 1 : 0;
            }
        }
    }
}
