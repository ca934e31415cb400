// Stand-in for UnityEngine's AudioClip and AudioSource (Unity 4 API): silent; a playing source advances its time by real frame time and stops at the clip's end.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// A placeholder length; whoever provides the clip may set the real one.
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float time { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		// False while paused, as in Unity.
		public bool isPlaying { get; private set; }

		// Restarts a playing source; a paused one resumes at its time (Stop has reset time to 0).
		public void Play()
		{
			if (clip == null)
				return;
			if (isPlaying)
				time = 0f;
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0f;
		}

		protected internal override void EngineUpdate()
		{
			if (!isPlaying)
				return;
			if (clip == null)
			{
				Stop();
				return;
			}
			time += Time.unscaledDeltaTime * pitch;
			if (time >= clip.length)
			{
				if (loop && clip.length > 0f)
					time %= clip.length;
				else
					Stop();
			}
		}
	}
}
