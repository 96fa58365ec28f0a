// Stand-in for Unity's audio (AudioSource, AudioClip, AudioSettings): sources keep their settings and a play clock, no sound is made
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		[SerializeField] float _length = 1f;
		public float length { get { return _length; } set { _length = value; } }
	}

	public static class AudioSettings
	{
		/// <summary>
		/// Follows Time.unscaledTime here, while Unity counts the audio samples actually processed.
		/// </summary>
		public static double dspTime { get { return Time.unscaledTime; } }
	}

	/// <summary>
	/// Makes no sound: play state and time are worked out from Time.time alone.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip _clip;
		[SerializeField] float _volume = 1f;
		[SerializeField] bool _loop;
		[SerializeField] bool _playOnAwake = true;
		[SerializeField] float _spatialBlend;
		[SerializeField] float _maxDistance = 500f;
		bool _playing;
		float _start, _time;
		AudioClip _shot;
		float _shotVolume, _shotEnd;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public bool loop { get { return _loop; } set { _loop = value; } }
		public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
		public float spatialBlend { get { return _spatialBlend; } set { _spatialBlend = value; } }
		public float maxDistance { get { return _maxDistance; } set { _maxDistance = value; } }

		float length { get { return _clip == null ? 0f : _clip.length; } }
		public bool isPlaying { get { return _playing && _clip != null && (_loop || Time.time < _start + length); } }
		public float time
		{
			get
			{
				if (!_playing) return _time;
				float t = Mathf.Max(0f, Time.time - _start);
				return _loop && length > 0f ? t % length : Mathf.Min(t, length);
			}
			set { _time = value; if (_playing) _start = Time.time - value; }
		}

		void OnEnable() { if (_playOnAwake && _clip != null) Play(); }

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay) { _playing = true; _start = Time.time + delay - _time; }
		public void Stop() { _playing = false; _time = 0f; _shotEnd = 0f; }
		/// <summary>
		/// Keeps only the latest one-shot, dropping one still sounding, while Unity mixes
		/// overlapping one-shots.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { _shot = clip; _shotVolume = volumeScale; _shotEnd = clip == null ? 0f : Time.time + clip.length; }
		// the last one-shot while it sounds (null after) and its volume: what the host's `screen` lists beside the playing clip
		public AudioClip oneShot { get { return Time.time < _shotEnd ? _shot : null; } }
		public float oneShotVolume { get { return _shotVolume * _volume; } }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length);
		}
	}
}
