/*
 * Wraps a pooled effect so its renderers draw in a UI canvas's sorting layer at a fixed offset
 * above it, records its play duration and can tween it to a target.
 */
using Dorrimex.UI;
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    public class MatchParticle : MonoBehaviour
    {
        public Dorrimex.UI.UIBehaviour UIBehaviour { get; set; }
        public int OrderInUIBehaviour;

        public ParticleSystem[] Particles { get; set; }
        public Renderer[] Renderers { get; set; }
        public float Time { get; set; }

        public TweenPosition TweenMove { get; set; } //飘动

        //所有的特效都先挂在这个脚本上面了, 后面需要用到的都在这里来弄
        public void Init(UIBehaviour uiBehaviour, int sortingOrder = 0)
        {
            // Includes inactive children, so parts that are switched off at spawn are still sorted
            // and timed.
            Particles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
            Renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            UIBehaviour = uiBehaviour;
            OrderInUIBehaviour = sortingOrder;
            Time = gameObject.GetParticleTime(true);
            SortParticle();
            gameObject.GetOrAddComponent<UIParticleScaler>();
        }

        /// <summary>
        /// Requires Init first, since it reads Renderers and UIBehaviour; for example, a canvas at
        /// order 5 with offset 10 puts every renderer at order 15.
        /// </summary>
        public void SortParticle()
        {
            for (var i = 0; i < Renderers.Length; i++)
            {
                var r = Renderers[i];
                r.sortingLayerID = UIBehaviour.Canvas.sortingLayerID;
                r.sortingOrder = UIBehaviour.Canvas.sortingOrder + OrderInUIBehaviour;
            }
        }


        public void Move(Vector2 to, float duration, AnimationCurve curve)
        {
            // The tween component is added once and reused by later moves.
            if (TweenMove == null)
            {
                TweenMove = gameObject.GetOrAddComponent<TweenPosition>();
            }

            TweenPosition.Begin(TweenMove, gameObject, to, duration, curve, true);
        }
    }
}
