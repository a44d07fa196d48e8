// Stands in for UnityEngine.CameraClearFlags: what a camera clears before drawing (kept by Camera, not acted on).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Nothing = 4
	}
}
