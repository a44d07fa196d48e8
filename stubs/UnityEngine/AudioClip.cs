// Stands in for UnityEngine.AudioClip: a sound loaded by Resources.Load; nothing plays.
using System.IO;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// null when the .wav file is missing
		internal static AudioClip LoadWavFile(string path) { return File.Exists(path) ? new AudioClip() : null; }
	}
}
