// Stands in for UnityEngine.AudioClip: a sound loaded by Resources.Load; only its length is known, nothing plays.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float m_length;

		public float length { get { return m_length; } }

		// reads the length of a PCM .wav file; null when the file is missing
		internal static AudioClip LoadWavFile(string path)
		{
			if (!File.Exists(path)) return null;
			byte[] d = File.ReadAllBytes(path);
			AudioClip clip = new AudioClip();
			int channels = 1, rate = 1, bits = 16;
			for (int i = 12; i + 8 <= d.Length; )
			{
				string id = Encoding.ASCII.GetString(d, i, 4);
				int size = BitConverter.ToInt32(d, i + 4);
				if (id == "fmt " && size >= 16)
				{
					channels = BitConverter.ToInt16(d, i + 10);
					rate = BitConverter.ToInt32(d, i + 12);
					bits = BitConverter.ToInt16(d, i + 22);
				}
				else if (id == "data" && channels > 0 && rate > 0 && bits > 0)
					clip.m_length = (float)Math.Min(size, d.Length - i - 8) / (channels * bits / 8) / rate;
				i += 8 + size + (size & 1);
			}
			return clip;
		}
	}
}
