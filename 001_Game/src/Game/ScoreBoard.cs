/*
 * Owns the "Score" pool of floating score labels, preloading 81 of them asynchronously. It spawns
 * a label for a positive score while score display is enabled, and the spawned MatchScore animates
 * and despawns itself.
 */
using System.Collections;
using Dorrimex.Pool;
using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    public class ScoreBoard : MonoSingleton<ScoreBoard>
    {
        public MatchScore ScorePrefab;

        public Pool ScorePool { get; set; }

        protected override void Awake()
        {
            base.Awake();
            ScorePool = PoolManager.Ins["Score"];
            ScorePool.Parent = transform;
        }

        public IEnumerator PreLoad()
        {
            yield return ScorePool.PreLoadAsync(ScorePrefab.gameObject, 81);
        }

        public void ShowScore(Vector3 position, int score, Color color)
        {
            // Zero or negative scores show nothing.
            if (score <= 0)
                return;
            if (!GameSetting.General.EnableShowScore)
                return;
            var go = ScorePool.Spawn(ScorePrefab.gameObject);
            var ms = go.GetComponent<MatchScore>();
            ms.ShowScore(position, score, color);
        }
    }
}
