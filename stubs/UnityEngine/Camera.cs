// Stands in for UnityEngine.Camera: orthographic and perspective projection on the 1024 x 768 screen (screen
// points have their origin bottom-left; z is the distance along the camera's forward axis). Nothing is rendered.
using System;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		float m_aspect;
		bool m_aspectSet;

		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags;
		public Color backgroundColor;
		public RenderTexture targetTexture;

		public float aspect
		{
			get { return m_aspectSet ? m_aspect : (float)Screen.width / Screen.height; }
			set { m_aspect = value; m_aspectSet = true; }
		}

		public static Camera main
		{
			get
			{
				foreach (Camera c in Player.s_cameras)
					if (c.enabled && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy) return c;
				return null;
			}
		}

		public void Render() { }

		// half extents of the view at distance z along the forward axis
		void HalfView(float z, out float hw, out float hh)
		{
			hh = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			hw = hh * aspect;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 p = Quaternion.Inverse(t.rotation) * (position - t.position);
			float hw, hh;
			HalfView(p.z, out hw, out hh);
			return new Vector3((p.x / hw + 1f) * 0.5f * Screen.width, (p.y / hh + 1f) * 0.5f * Screen.height, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfView(position.z, out hw, out hh);
			Vector3 p = new Vector3((position.x / Screen.width * 2f - 1f) * hw, (position.y / Screen.height * 2f - 1f) * hh, position.z);
			Transform t = transform;
			return t.position + t.rotation * p;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(origin, far - origin);
		}
	}
}
