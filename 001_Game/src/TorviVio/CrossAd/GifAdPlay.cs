/*
 * Plays GifFrames on a RawImage, each frame for its own delay. Time runs unscaled, so the GIF
 * keeps playing on screens that stop the game's time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorviVio.CrossAd
{
    public class GifAdPlay : MonoBehaviour
    {
        /// <summary>
        /// Falls back to the RawImage on this object.
        /// </summary>
        public RawImage Image;

        private GifFrames _frames;
        private float _wait;

        void Awake()
        {
            if (Image == null)
            {
                Image = GetComponent<RawImage>();
            }
        }

        public void Init(GifFrames frames)
        {
            _frames = frames;
            _wait = 0f;
        }

        // Hiding ends the GIF, so a still image shown next time is not painted over.
        void OnDisable()
        {
            _frames = null;
        }

        void Update()
        {
            if (_frames == null)
            {
                return;
            }
            _wait -= Time.unscaledDeltaTime;
            if (_wait > 0f)
            {
                return;
            }
            Texture2D texture;
            float delay;
            _frames.GetNextFrame(out texture, out delay);
            Image.texture = texture;
            _wait = delay;
        }
    }
}
