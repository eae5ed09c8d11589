/*
 * The decoded frames of a GIF with their delays. GetNextFrame hands them out in order and starts
 * over after the last.
 */
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;

namespace TorviVio.CrossAd
{
    public class GifFrames
    {
        private readonly List<Texture2D> _frames = new List<Texture2D>();
        private readonly List<float> _delays = new List<float>();
        private int _index;

        public GifFrames(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                foreach (var frame in ImageResult.AnimatedGifFramesFromStream(stream, ColorComponents.RedGreenBlueAlpha))
                {
                    _frames.Add(CrossAdAsset.ToTexture(frame));
                    _delays.Add(frame.DelayInMs / 1000f);
                }
            }
        }

        internal Texture2D FirstFrame
        {
            get { return _frames[0]; }
        }

        /// <param name="delay">seconds this frame stays on screen</param>
        public void GetNextFrame(out Texture2D texture, out float delay)
        {
            texture = _frames[_index];
            delay = _delays[_index];
            _index = (_index + 1) % _frames.Count;
        }
    }
}
