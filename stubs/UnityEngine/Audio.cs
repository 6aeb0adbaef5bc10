// Stand-in for the Unity engine: audio clips, sources and the listener; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		bool playing;

		// True from Play (with a clip) until Stop; no sound runs out here.
		public bool isPlaying { get { return playing; } }

		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
