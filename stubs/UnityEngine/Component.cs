// Stands in for UnityEngine.Component: something attached to a GameObject, with Unity's shortcuts to its siblings.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public GUITexture guiTexture { get { return m_gameObject.guiTexture; } }

		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }

		// the copy Instantiate puts on the copied GameObject; components holding arrays or lists copy them too
		internal virtual Component Clone(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.m_gameObject = owner;
			return c;
		}

		internal override void DestroyNow()
		{
			// Unity also keeps a Transform but logs an error; here it is kept silently.
			if (m_destroyed || this is Transform) return;
			m_gameObject.m_components.Remove(this);
			Unlist();
		}

		// marks the component destroyed and takes it off the player's lists
		internal void Unlist()
		{
			m_destroyed = true;
			Hosting.Player.Unregister(this);
		}

		internal override Object CloneObject()
		{
			GameObject go = (GameObject)m_gameObject.CloneObject();
			return go.m_components[m_gameObject.m_components.IndexOf(this)];
		}
	}
}
