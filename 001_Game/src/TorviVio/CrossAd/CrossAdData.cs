/*
 * One cross-promotion ad as the server lists it: a name, the address a tap opens, its kind and
 * its assets. Each asset is downloaded from its Url and decoded into a Texture, and a GIF also
 * into its GifFrames; the first frame doubles as the Texture.
 */
using System;
using System.Collections.Generic;
using StbImageSharp;
using UnityEngine;

namespace TorviVio.CrossAd
{
    public enum CrossAdType
    {
        Interstitial,
        NativeAd,
    }

    public enum CrossAdAssetType
    {
        StaticImage,
        Gif,
    }

    [Serializable]
    public class CrossAdData
    {
        public string Name;
        public string Url;
        public CrossAdType Type;
        public List<CrossAdAsset> AssetList = new List<CrossAdAsset>();
    }

    [Serializable]
    public class CrossAdAsset
    {
        public CrossAdAssetType Type;
        public string Url;

        [NonSerialized]
        public Texture2D Texture;
        [NonSerialized]
        public GifFrames GifFrames;

        /// <summary>
        /// Decodes the downloaded file; throws if it is not an image.
        /// </summary>
        public void Load(byte[] data)
        {
            if (Type == CrossAdAssetType.Gif)
            {
                GifFrames = new GifFrames(data);
                Texture = GifFrames.FirstFrame;
            }
            else
            {
                Texture = ToTexture(ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha));
            }
        }

        internal static Texture2D ToTexture(ImageResult image)
        {
            var texture = new Texture2D(image.Width, image.Height, TextureFormat.RGBA32, false);
            var data = image.Data;
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    // Decoded rows run top to bottom, texture rows bottom to top.
                    int i = (y * image.Width + x) * 4;
                    texture.SetPixel(x, image.Height - 1 - y, new Color32(data[i], data[i + 1], data[i + 2], data[i + 3]));
                }
            }
            texture.Apply();
            return texture;
        }
    }
}
