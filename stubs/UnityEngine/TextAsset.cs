// Stands in for UnityEngine.TextAsset: a text file loaded by Resources.Load.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_text;

		internal TextAsset(string text) { m_text = text; }

		public string text { get { return m_text; } }
	}
}
