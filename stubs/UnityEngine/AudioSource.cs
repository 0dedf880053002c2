// Stand-in for the Unity engine's AudioSource: no sound output; a clip plays for its length in game time (not scaled by Time.timeScale).
namespace UnityEngine
{
	public partial class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip _clip;
		[SerializeField] private float _volume = 1.0f;
		[SerializeField] private bool _mute;
		[SerializeField] private bool _loop;
		private bool _playing;
		private bool _paused;
		private float _time;

		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				// A new clip stops the one that was playing.
				if (_clip != value)
				{
					Stop();
					_clip = value;
				}
			}
		}

		public float volume
		{
			get { return _volume; }
			set { _volume = value < 0.0f ? 0.0f : (value > 1.0f ? 1.0f : value); }
		}

		public bool mute
		{
			get { return _mute; }
			set { _mute = value; }
		}

		public bool loop
		{
			get { return _loop; }
			set { _loop = value; }
		}

		public bool isPlaying
		{
			get { return _playing && !_paused; }
		}

		public void Play()
		{
			if (_clip == null)
			{
				return;
			}
			// Play after Pause resumes where it paused; otherwise it starts from the beginning.
			if (!_paused)
			{
				_time = 0.0f;
			}
			_paused = false;
			_playing = true;
		}

		public void Pause()
		{
			if (_playing)
			{
				_paused = true;
			}
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
			_time = 0.0f;
		}

		protected internal override void EngineUpdate()
		{
			if (!isPlaying)
			{
				return;
			}
			_time += Engine.FrameStep;
			if (_time >= _clip.length)
			{
				if (_loop && _clip.length > 0.0f)
				{
					_time %= _clip.length;
				}
				else
				{
					Stop();
				}
			}
		}
	}
}
