// Stands in for UnityEngine.Texture: an image's size (the base of Texture2D and RenderTexture).
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width, m_height;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		public float mipMapBias { get; set; }
	}
}
