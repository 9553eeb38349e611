// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource. No sound is played: a source is
// "playing" from Play() until Stop(), or until its clip's length has passed when it does not loop. A change of
// volume while playing is printed ("Audio: <clip> volume 0.9").
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float m_Length;

		public float length { get { return m_Length; } }
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_StartedAt;

		public AudioClip clip { get; set; }

		float m_Volume = 1f;

		public float volume
		{
			get { return m_Volume; }
			set
			{
				if (value != m_Volume && isPlaying)
					System.Console.WriteLine("Audio: " + ((object)clip == null ? "" : clip.name) + " volume " + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
				m_Volume = value;
			}
		}

		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing)
					return false;
				if (!loop && ((object)clip == null || Time.time - m_StartedAt >= clip.length))
					m_Playing = false;
				return m_Playing;
			}
		}

		public void Play()
		{
			m_Playing = true;
			m_StartedAt = Time.time;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			AudioSource a = (AudioSource)source;
			clip = a.clip;
			volume = a.volume;
			loop = a.loop;
		}
	}
}
