/*
 * Spawns pooled particle effects over the game UI and returns them to the pool when they finish.
 * Awake creates the "Fx" pool under this board, and Preload is a coroutine that warms it with
 * effect prefabs named in the game settings, one frame per batch. Preload and every spawn call
 * hand _spawnFxCallback to the pool, which sets up the MatchParticle against the game UI's canvas.
 * Each spawn method then places the instance and re-sorts it, and one-shot and moving effects also
 * schedule their despawn. No spawn happens while effects are disabled in the general settings.
 */
using System.Collections;
using Dorrimex.Pool;
using Dorrimex.Util;
using UnityEngine;
using Dorrimex.UI;

namespace Game
{
    public class FxBoard : MonoSingleton<FxBoard>
    {
        public Pool FxPool { get; set; }

        protected override void Awake()
        {
            base.Awake();
            FxPool = PoolManager.Ins.CreatePool("Fx", -1, false, 5);
            FxPool.Parent = transform;
        }

        public IEnumerator Preload()
        {
            // Normal candies preload ten instances of each eliminate and collect effect, yielding
            // a frame after each pair so the loading is spread over frames.
            var candyNormalSeeting = GameSetting.Candy.CandyDic.GetValue(MatchCandyType.Normal);
            for (var i = 0; i < candyNormalSeeting.FxEliminates.Count; i++)
            {
                FxPool.PreLoad(candyNormalSeeting.FxEliminates[i], 10, transform, fx => { _spawnFxCallback(fx); });
                FxPool.PreLoad(candyNormalSeeting.FxCollect[i], 10, transform, fx => { _spawnFxCallback(fx); });
                yield return null;
            }

            var candyStripedSeeting = GameSetting.Candy.CandyDic.GetValue(MatchCandyType.Striped);
            for (var i = 0; i < candyStripedSeeting.FxEliminates.Count; i++)
            {
                FxPool.PreLoad(candyStripedSeeting.FxEliminates[i], 10, transform, fx => { _spawnFxCallback(fx); });
                FxPool.PreLoad(candyStripedSeeting.FxCollect[i], 10, transform, fx => { _spawnFxCallback(fx); });
                yield return null;
            }

            // Block effects get five instances each, one block setting per frame.
            for (var i = 0; i < GameSetting.Block.Block.Count; i++)
            {
                var blockSetting = GameSetting.Block.Block[i];
                FxPool.PreLoad(blockSetting.FxCollect, 5, transform, fx => { _spawnFxCallback(fx); });
                FxPool.PreLoad(blockSetting.FxEliminate, 5, transform, fx => { _spawnFxCallback(fx); });
                yield return null;
            }

            FxPool.PreLoad(GameSetting.Fx.EliminateWrapped3, 10, transform, fx => { _spawnFxCallback(fx); });
            FxPool.PreLoad(GameSetting.Fx.EliminateWrapped5, 2, transform, fx => { _spawnFxCallback(fx); });

            FxPool.PreLoad(GameSetting.Fx.GroundRangeTip, 27, transform, fx => { _spawnFxCallback(fx); });
            FxPool.PreLoad(GameSetting.Fx.EliminateColorBombFly, 20, transform, fx => { _spawnFxCallback(fx); });
            yield return null;
        }

        public void SpawnFx(GameObject prefab, Vector3 pos, float rotation = 0, float delayTime = 0, int sortingOffset = 10)
        {
            SpawnFx(prefab, transform, pos, rotation, delayTime, sortingOffset);
        }

        public void SpawnFx(GameObject prefab, Transform trans, Vector3 pos, float rotation = 0, float delayTime = 0, int sortingOffset = 10)
        {
            if (!GameSetting.General.EnableFx)
                return;
            if (prefab == null)
                return;
            // The spawn work is wrapped so it can run at once or after delayTime through the game
            // mode's delay; a delayTime of zero or less runs it immediately.
            var fun = new System.Action(() =>
            {
                var ins = FxPool.Spawn(prefab, trans, fx => { _spawnFxCallback(fx, sortingOffset); });
                ins.transform.position = pos;
                ins.transform.SetLocalEulerAnglesZ(rotation);
                var pt = ins.GetComponent<MatchParticle>();
                // Sorting is reapplied on every spawn from the canvas's current sorting layer and
                // order.
                pt.SortParticle();

                var t = pt.Time;
                // Returns the instance 0.1 seconds after the particle duration measured in Init;
                // for example, a 1.5 s effect is despawned at 1.6 s.
                this.ExecuteDelay(() => { FxPool.Despawn(ins); }, t + 0.1f);
            });

            if (delayTime > 0)
            {
                GameModeBase.Ins.Delay(() => { fun(); }, delayTime);
            }
            else
            {
                fun();
            }
        }

        /// <summary>
        /// Places the effect at the parent's local origin and schedules no despawn, so the instance
        /// stays under parent until something despawns it.
        /// </summary>
        public void SpawnLoopFx(GameObject prefab, Transform parent, float rotation = 0, float delayTime = 0, int sortingOffset = 10)
        {
            if (!GameSetting.General.EnableFx)
                return;
            if (prefab == null)
                return;
            var fun = new System.Action(() =>
            {
                var ins = FxPool.Spawn(prefab, parent, fx => { _spawnFxCallback(fx, sortingOffset); });
                ins.transform.localPosition = Vector3.zero;
                ins.transform.SetLocalEulerAnglesZ(rotation);
                var pt = ins.GetComponent<MatchParticle>();
                pt.SortParticle();
            });

            if (delayTime > 0)
            {
                GameModeBase.Ins.Delay(() => { fun(); }, delayTime);
            }
            else
            {
                fun();
            }
        }

        /// <summary>
        /// Moves an effect from one world position toward another over duration along curve. It
        /// despawns the effect 0.1 seconds after the move, whatever the particle's own length, and
        /// the target's z is dropped because Move takes a Vector2.
        /// </summary>
        public void SpawnMoveFx(GameObject prefab, Vector3 from, Vector3 to, float duration, AnimationCurve curve, float delayTime = 0, int sortingOffset = 10)
        {
            if (!GameSetting.General.EnableFx)
                return;
            if (prefab == null)
                return;
            var fun = new System.Action(() =>
            {
                var ins = FxPool.Spawn(prefab, transform, fx => { _spawnFxCallback(fx, sortingOffset); });
                ins.transform.position = from;

                var pt = ins.GetComponent<MatchParticle>();
                pt.SortParticle();
                pt.Move(to, duration, curve);

                this.ExecuteDelay(() => { FxPool.Despawn(ins); }, duration + 0.1f);
            });

            if (delayTime > 0)
            {
                GameModeBase.Ins.Delay(() => { fun(); }, delayTime);
            }
            else
            {
                fun();
            }
        }

        /// <summary>
        /// Runs as the pool's spawn callback: it adds MatchParticle if it is missing and ties it to
        /// the game UI's canvas with the given sorting offset, which is 10 for preloaded instances.
        /// </summary>
        private void _spawnFxCallback(GameObject fx, int sortingOffset = 10)
        {
            var particle = fx.GetOrAddComponent<MatchParticle>();
            particle.Init(UIBehaviour<UI.UIGame>.Ins, sortingOffset);
        }
    }
}
