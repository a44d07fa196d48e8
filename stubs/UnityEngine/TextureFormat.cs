// Stands in for UnityEngine.TextureFormat: the pixel format asked for a Texture2D (pixels are always RGBA here).
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5
	}
}
