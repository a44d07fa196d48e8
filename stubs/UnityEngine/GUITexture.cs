// Stands in for UnityEngine.GUITexture: a flat image placed in viewport space by its transform
// (position = centre, localScale = size) plus pixelInset in pixels. Its colour follows Unity's convention that
// 0.5 grey, alpha 0.5 is the image as it is.
namespace UnityEngine
{
	public sealed class GUITexture : Behaviour
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }

		// the rect on screen, origin bottom-left
		internal Rect ScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			Rect i = pixelInset;
			return new Rect((p.x - s.x / 2f) * Screen.width + i.x, (p.y - s.y / 2f) * Screen.height + i.y,
				s.x * Screen.width + i.width, s.y * Screen.height + i.height);
		}
	}
}
