// Stands in for UnityEngine.Shader: only its name; Find gives the one shader of that name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		internal Shader(string name) { this.name = name; }

		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader(name);
			return s;
		}
	}
}
