// Stands in for UnityEngine.Resources: assets read from Player.ResourcesRoot/<path>.<ext>; .xml/.txt make a
// TextAsset, .png a Texture2D, .wav an AudioClip and .prefab a GameObject tree (an asset outside the scene).
// A .prefab is XML: nested <GameObject name layer position rotation scale mesh="w,h,d" clips="a,b"> elements.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_extensions = { ".xml", ".txt", ".png", ".wav", ".prefab" };
		internal static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string ext in s_extensions)
			{
				string file = Path.Combine(Player.ResourcesRoot, path + ext);
				Object asset;
				if (!s_loaded.TryGetValue(file, out asset) || asset == null)
				{
					if (!File.Exists(file)) continue;
					asset = LoadFile(file, ext);
					asset.name = Path.GetFileNameWithoutExtension(file);
					s_loaded[file] = asset;
				}
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		/// <summary>
		/// This frees nothing and returns a new AsyncOperation; Unity unloads the assets that
		/// nothing references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static Object LoadFile(string file, string ext)
		{
			switch (ext)
			{
				case ".png": return Texture2D.LoadPngFile(file);
				case ".wav": return AudioClip.LoadWavFile(file);
				case ".prefab": return Build(XDocument.Load(file).Root, null);
				default: return new TextAsset(File.ReadAllText(file));
			}
		}

		static GameObject Build(XElement e, Transform parent)
		{
			GameObject go = new GameObject((string)e.Attribute("name") ?? "GameObject", false);
			go.transform.SetParentRaw(parent);
			string layer = (string)e.Attribute("layer");
			if (layer != null) { int n; go.layer = int.TryParse(layer, out n) ? n : LayerMask.NameToLayer(layer); }
			float[] v;
			if ((v = Floats(e, "position")) != null) go.transform.localPosition = new Vector3(v[0], v[1], v[2]);
			if ((v = Floats(e, "rotation")) != null) go.transform.localEulerAngles = new Vector3(v[0], v[1], v[2]);
			if ((v = Floats(e, "scale")) != null) go.transform.localScale = new Vector3(v[0], v[1], v[2]);
			if ((v = Floats(e, "mesh")) != null)
			{
				Mesh mesh = new Mesh();
				Vector3[] corners = new Vector3[8];
				for (int i = 0; i < 8; i++)
					corners[i] = new Vector3(((i & 1) - 0.5f) * v[0], ((i >> 1 & 1) - 0.5f) * v[1], ((i >> 2 & 1) - 0.5f) * v[2]);
				mesh.vertices = corners;
				((MeshFilter)go.AddComponent(typeof(MeshFilter))).mesh = mesh;
				((MeshRenderer)go.AddComponent(typeof(MeshRenderer))).sharedMaterial = new Material(Shader.Find("Diffuse"));
				go.AddComponent(typeof(MeshCollider));
			}
			string clips = (string)e.Attribute("clips");
			if (clips != null)
			{
				Animation anim = (Animation)go.AddComponent(typeof(Animation));
				foreach (string name in clips.Split(','))
					anim.AddClip(new AnimationClip { name = name.Trim() });
			}
			foreach (XElement child in e.Elements("GameObject"))
				Build(child, go.transform);
			return go;
		}

		static float[] Floats(XElement e, string attribute)
		{
			string s = (string)e.Attribute(attribute);
			if (s == null) return null;
			return Array.ConvertAll(s.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
		}
	}
}
