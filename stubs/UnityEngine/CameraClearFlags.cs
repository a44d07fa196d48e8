// Stands in for UnityEngine.CameraClearFlags: what a camera clears before drawing (kept by Camera, not acted on).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}
}
