/*
 * Holds editable timings, animation curves and shake settings for drop, match, clear, spawn,
 * collect, hint, refresh, score and special-candy effects. CreateAssetMenu lets an instance be
 * created from Unity's asset menu. Its public fields are serialized and edited in the inspector.
 * The initializers only seed a newly created asset, and saved values replace them afterwards.
 */
using Dorrimex.UI.Tween;
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(menuName = "Setting/Anime Setting")]
    public class AnimeSetting : SettingBase<AnimeSetting>
    {
        public float DropIntervialTime = 0.15f;

        public AnimationCurve DropCurve;
        public float DropBounceTime = 0.15f;
        public AnimationCurve DropBouncePosCurve;
        public AnimationCurve DropBounceScaleCurve;

        public float MatchCorrectTime = 0.15f;
        public AnimationCurve MatchCorrectCurve;

        public float MatchWrongTime = 0.2f;
        public AnimationCurve MatchWrongCurve;

        public float MatchSpecialPairPreTime = 0.25f;
        public float MatchSpecialPairMergeTime = 0.75f;
        public AnimationCurve MatchSpecialPairPreCurve;
        public AnimationCurve MatchSpecialPairMergeCurve;
        public AnimationCurve MatchSpecialPairScaleCurve;

        public float EliminateTime = 0.25f;
        public AnimationCurve EliminateCurve;

        public float SpawnTime = 0.5f;
        public AnimationCurve SpawnCurve;
        public float ChangeTime = 0.5f;

        public float CollectRandWaitTime = 0.35f;
        public float CollectFlyTime = 1f;

        /// <summary>
        /// X and Y movement have separate curves, and scale has its own curve beside them.
        /// </summary>
        public AnimationCurve CollectFlyCurveX;
        public AnimationCurve CollectFlyCurveY;
        public AnimationCurve CollectScaleCurve;

        public AnimationCurve TipScaleCurve;
        public AnimationCurve TipAlphaCurve;
        /// <summary>
        /// TipTime has no initializer, so it starts at 0 on a new asset until set in the inspector.
        /// </summary>
        public float TipTime;

        public float RefreshTime = 0.5f;
        public AnimationCurve RefreshPosCurve;
        public AnimationCurve RefreshScaleCurve;

        public float ExtraChangeIntervialTime = 0.15f;
        public float ExtraActiveIntervialTime = 0.1f;

        public float ScoreShowTime = 0.75f;
        public AnimationCurve ScoreMoveCurve;
        public AnimationCurve ScoreAlphaCurve;
        public AnimationCurve ScoreScaleCurve;

        /// <summary>
        /// Each special-candy shake pairs its TweenShakeArgs with a separate time field, and those
        /// time fields also start at 0.
        /// </summary>
        public TweenShakeArgs SpecialCandyEliminateShakeArgs;
        public float SpecialCandyEliminateShakeTime;
        public TweenShakeArgs SpecialCandyMatchShakeArgs;
        public float SpecialCandyMatchShakeTime;

        /// <summary>
        /// CandyActiveShakeArgs has no matching time field in this asset.
        /// </summary>
        public TweenShakeArgs CandyActiveShakeArgs;

        public float MatchThreeTime = 0.5f;
        public float MatchStripedIntervialTime = 0.1f;
        public float MatchWrappedTime = 0.5f;
        /// <summary>
        /// Each color-bomb pairing below has its own fly time and interval, so the combinations can
        /// be tuned one by one.
        /// </summary>
        public float MatchSpecailColorBombColorBombIntervialTime = 0.05f;

        public float MatchSpecailColorBombNormalFlyTime = 0.25f;
        public float MatchSpecailColorBombNormalIntervialTime = 0.1f;
        public AnimationCurve MatchSpecailColorBombFlyCurve;

        public float MatchSpecailStripedColorBombFlyTime = 0.25f;
        public float MatchSpecailStripedColorBombIntervialTime = 0.1f;

        public float MatchSpecailWrappedColorBombFlyTime = 0.25f;
        public float MatchSpecailWrappedColorBombIntervialTime = 0.1f;
    }
}
