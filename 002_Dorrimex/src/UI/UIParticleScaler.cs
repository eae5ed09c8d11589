/*
 * Scales every child particle system by the ratio of the screen's aspect ratio to the design
 * aspect ratio. Load runs once: it reads the design size from the UIController, then records each
 * particle system and its starting local scale, including those on inactive objects. Adapt
 * multiplies each recorded starting scale by that factor, so repeated calls from OnEnable or
 * SetDesignSize never compound. Adapt calls Load first if nothing is recorded yet.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dorrimex.UI
{
    public class UIParticleScaler : MonoBehaviour
    {
        public Vector2 DesignSize = new Vector2(1280, 720);
        public ParticleSystem[] Particles { get; protected set; }
        private List<ScaleData> _scaleDatas;

        private class ScaleData
        {
            public Transform Transform;
            public Vector3 BeginScale = Vector3.one;
        }


        public void Awake()
        {
            Load();
        }

        public void OnEnable()
        {
            Adapt();
        }

        public void SetDesignSize(Vector2 size)
        {
            this.DesignSize = size;
            Adapt();
        }

        public void SetDesignSize(float width, float height)
        {
            this.DesignSize.x = width;
            this.DesignSize.y = height;
            Adapt();
        }


        /// <summary>
        /// Only the first call does anything, so a DesignSize set before it is overwritten by the
        /// UIController values.
        /// </summary>
        public void Load()
        {
            if (_scaleDatas == null)
            {
                DesignSize = new Vector2(MonoSingleton<UIController>.Ins.DesignWidth, MonoSingleton<UIController>.Ins.DesignHeight);
                _scaleDatas = new List<ScaleData>();
                Particles = GetComponentsInChildren<ParticleSystem>(true);
                for (int i = 0; i < Particles.Length; i++)
                {
                    ParticleSystem ps = Particles[i];
                    _scaleDatas.Add(new ScaleData() { Transform = ps.transform, BeginScale = ps.transform.localScale });
                }
            }
        }

        public void Adapt()
        {


            if (_scaleDatas == null)
            {
                Load();
            }

            //自适应
            float designRatio = DesignSize.x / DesignSize.y;
            float curRatio = Screen.width * 1.0f / Screen.height;
            // E.g. design 1280x720 gives 1.778 and a 2340x1080 screen gives 2.167, so each scale
            // is multiplied by about 1.219.
            float scaleFactor = curRatio / designRatio;

			// Ratios within 0.001 of each other leave every transform untouched.
			if (Mathf.Abs(designRatio - curRatio) > 0.001)
			{
				for (int i = 0; i < _scaleDatas.Count; i++)
				{
					ScaleData data = _scaleDatas[i];
					// Skips entries whose particle object has been destroyed since Load.
					if (data.Transform != null)
					{
						data.Transform.localScale = data.BeginScale * scaleFactor;
					}
				}
			}
        }
    }
}
