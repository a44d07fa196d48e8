// Stands in for UnityEngine.RenderTexture: a render target of a given size; nothing is rendered into it.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_width = width; m_height = height; }

		public static RenderTexture active { get; set; }
	}
}
