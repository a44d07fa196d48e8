// Stands in for UnityEngine.AudioSource: no sound; it keeps its clip and loop flag.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }

		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { }
	}
}
