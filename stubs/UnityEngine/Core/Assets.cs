// Stand-in for Unity's asset types: Texture2D, Sprite, AudioClip, TextAsset, Font, AnimationClip, Material.
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

	public class Texture : Object
	{
		[SerializeField] internal int m_Width = 2, m_Height = 2;
		public int width => m_Width;
		public int height => m_Height;
	}

	// Keeps its size; pixels are not kept (nothing is drawn).
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		Texture2D() { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		[SerializeField] internal Texture2D m_Texture;
		public Texture2D texture => m_Texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { m_Texture = texture, _name = texture != null ? texture.name : "" };
		}
	}

	public sealed class AudioClip : Object
	{
		[SerializeField] internal float m_Length = 1;
		public float length => m_Length;
	}

	public sealed class Font : Object { }
	public class Material : Object { }

	public sealed class AnimationClip : Object
	{
		[SerializeField] internal float m_Length = 1;
		public float length => m_Length;
		/// <summary>
		/// In this stub SampleAnimation leaves the object unchanged, unlike Unity, which applies
		/// the clip's animated values at the given time to the object.
		/// </summary>
		public void SampleAnimation(GameObject go, float time) { }
	}

	// Text file asset: text is the file's exact content.
	public class TextAsset : Object
	{
		internal byte[] _bytes = new byte[0];
		public string text => _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? Encoding.UTF8.GetString(_bytes, 3, _bytes.Length - 3) : Encoding.UTF8.GetString(_bytes);
		public override string ToString() => text;
	}
}
