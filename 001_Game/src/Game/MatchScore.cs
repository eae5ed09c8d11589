/*
 * Shows one pooled score label that rises half a world unit while it fades and shrinks to nothing,
 * then stops its tweens and returns itself to the score pool. Awake fetches three tweens tagged
 * "ShowScore" and gives them curves from the settings. ShowScore sets the text and colour, starts
 * the tweens and schedules the despawn.
 */
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class MatchScore : MonoBehaviour
    {
        public CanvasGroup CanvasGroup { get; set; }

        public Text Text;

        public TweenPosition AnimaMoveTween { get; set; }
        public TweenCanvasGroupAlpha AnimaAlphaTween { get; set; }
        public TweenScale AnimaScaleTween { get; set; }

        public float ShowTime { get; set; }

        public void Awake()
        {
            CanvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            ShowTime = GameSetting.Anime.ScoreShowTime;
            AnimaMoveTween = this.GetTweenByTag<TweenPosition>("ShowScore");
            AnimaMoveTween.Curve = GameSetting.Anime.ScoreMoveCurve;
            AnimaAlphaTween = this.GetTweenByTag<TweenCanvasGroupAlpha>("ShowScore");
            AnimaAlphaTween.Curve = GameSetting.Anime.ScoreAlphaCurve;
            AnimaScaleTween = this.GetTweenByTag<TweenScale>("ShowScore");
            AnimaScaleTween.Curve = GameSetting.Anime.ScoreScaleCurve;
        }

        public void ShowScore(Vector3 position, int score, Color color)
        {
            Text.text = score.ToString();
            Text.color = color;

            PlayAnima(position);

            // The despawn is scheduled on ScoreBoard 0.01 seconds after ShowTime, so with a
            // ShowTime of 0.8 the label returns to the pool at 0.81 seconds, just after the tweens
            // end.
            ScoreBoard.Ins.ExecuteDelay(() => { AnimaMoveTween.Stop(); AnimaAlphaTween.Stop(); ScoreBoard.Ins.ScorePool.Despawn(gameObject); }, ShowTime + 0.01f);
        }


        public void PlayAnima(Vector3 position)
        {
            transform.position = position;

            AnimaMoveTween.From = position;
            AnimaMoveTween.To = position + Vector3.up * 0.5f;
            // All three tweens share ShowTime, so movement, fade and shrink finish together.
            AnimaMoveTween.Duration = ShowTime;
            AnimaMoveTween.WorldSpace = true;
            AnimaMoveTween.Restart();
            AnimaMoveTween.Play();

            AnimaAlphaTween.From = 1;
            AnimaAlphaTween.To = 0;
            AnimaAlphaTween.Duration = ShowTime;
            AnimaAlphaTween.Restart();
            AnimaAlphaTween.Play();

            AnimaScaleTween.From = Vector3.one;
            AnimaScaleTween.To = Vector3.zero;
            AnimaScaleTween.Duration = ShowTime;
            AnimaScaleTween.Restart();
            AnimaScaleTween.Play();
        }
    }
}
