// Stands in for UnityEngine.LayerMask: layer names from the project's layer table, Player.SettingsRoot/layers.txt
// ("index name" a line).
using System.Collections.Generic;
using System.IO;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public struct LayerMask
	{
		static Dictionary<string, int> s_layers;
		static string s_layersFile;

		public static int NameToLayer(string layerName)
		{
			string file = Path.Combine(Player.SettingsRoot, "layers.txt");
			if (s_layers == null || s_layersFile != file)
			{
				s_layers = new Dictionary<string, int>();
				s_layersFile = file;
				foreach (string line in File.ReadAllLines(file))
				{
					string[] parts = line.Trim().Split(new[] { ' ' }, 2);
					if (parts.Length == 2) s_layers[parts[1].Trim()] = int.Parse(parts[0]);
				}
			}
			int layer;
			return s_layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
