// Stands in for UnityEngine.RenderTextureFormat: the pixel format asked for a RenderTexture.
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}
}
