// Stands in for UnityEngine.GameObject: a named, layered node of the scene that owns a Transform and components.
// Scene objects are listed by the player (Find, the frame loop, the screen); prefab assets live outside the scene.
using System;
using System.Collections.Generic;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_inScene;
		bool m_active = true;
		Transform m_transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_inScene = inScene;
			if (inScene) Player.s_objects.Add(this);
			m_transform = new Transform();
			Attach(m_transform);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public GUITexture guiTexture { get { return (GUITexture)GetComponent(typeof(GUITexture)); } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.gameObject.m_active) return false;
				return true;
			}
		}

		/// <summary>
		/// Only the flag changes here; Unity's SetActive also calls OnEnable or OnDisable on the
		/// affected scripts.
		/// </summary>
		public void SetActive(bool value) { m_active = value; }

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			// Awake runs even when the object is inactive, and OnEnable is never called; Unity
			// waits until the object is active and then calls both.
			if (mb != null && m_inScene) mb.CallAwake();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (c.GetType().Name == type) return c;
			return null;
		}

		/// <summary>
		/// This matches exact names only; Unity's Find also accepts paths through the hierarchy
		/// written with '/'.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Player.s_objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// adds a component made elsewhere (AddComponent, Instantiate) and lists it with the player
		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (m_inScene) Player.Register(c);
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.DestroyNow();
			m_transform.SetParentRaw(null);
			foreach (Component c in m_components.ToArray())
				c.Unlist();
			m_components.Clear();
			m_destroyed = true;
			if (m_inScene) Player.s_objects.Remove(this);
		}

		internal override Object CloneObject()
		{
			List<MonoBehaviour> awake = new List<MonoBehaviour>();
			GameObject copy = CloneTree(null, awake);
			copy.name = name + "(Clone)";
			foreach (MonoBehaviour mb in awake)
				mb.CallAwake();
			return copy;
		}

		GameObject CloneTree(Transform parent, List<MonoBehaviour> awake)
		{
			GameObject go = new GameObject(name, true);
			go.layer = layer;
			go.tag = tag;
			go.m_active = m_active;
			go.m_transform.CopyLocal(m_transform);
			go.m_transform.SetParentRaw(parent);
			foreach (Component c in m_components)
			{
				if (c is Transform) continue;
				Component cc = c.Clone(go);
				go.Attach(cc);
				MonoBehaviour mb = cc as MonoBehaviour;
				if (mb != null) { mb.m_started = false; awake.Add(mb); }
			}
			foreach (Transform child in m_transform.m_children)
				child.gameObject.CloneTree(go.m_transform, awake);
			return go;
		}
	}
}
