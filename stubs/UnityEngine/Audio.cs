// Stand-in for the Unity engine (UnityEngine): audio clips, sources and the listener. Nothing is heard: the objects
// keep their values; a source plays for its clip's length (or until stopped when the length is unknown).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// settable here (not in Unity), so a test can give a placeholder clip a length
		public float length;
		public int samples;
		public int channels = 1;
		public int frequency = 44100;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		bool playing;
		float startTime;

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && clip.length > 0f && Time.Reached(startTime + clip.length))
				{
					playing = false;
				}
				return playing;
			}
		}

		public float time
		{
			get { return isPlaying ? Time.time - startTime : 0f; }
			set { startTime = Time.time - value; }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Play(ulong delay)
		{
			Play();
		}

		public void Stop()
		{
			playing = false;
		}

		public void Pause()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
