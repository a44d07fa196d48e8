// Stands in for UnityEngine.Material: a shader and named colour, texture and float properties. `color` is "_Color",
// `mainTexture` is "_MainTex". Nothing is drawn; the values are kept for the game to read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Shader shader { get; set; }

		// the order in which the renderers are drawn ( the lower first )
		public int renderQueue { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_floats = new Dictionary<string, float>(source.m_floats);
		}

		// shader source text: the shader is named by its `Shader "name"` line
		public Material(string contents)
		{
			string[] parts = contents.Split('"');
			shader = new Shader(parts.Length > 1 ? parts[1] : "");
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		// the colours the game animates are there on every material, as on its shaders
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_SpecColor" || propertyName == "_BlendColor"
				|| m_colors.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName);
		}

		// a colour never set is white, the shaders' default tint
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }

		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
	}
}
