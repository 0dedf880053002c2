using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Central audio service on its own object, kept across levels. Sound effects, sounds and sound
/// scripts play on the channels of its sound groups, which it steps every frame; the background
/// music loops on a source of its own. Volumes are kept in PlayerPrefs.
/// </summary>
public class BELVONIASoundManager : MonoBehaviour {

	public const string SFX_SOUND_GROUP = "SFXSoundGroup";
	public const string DEFAULT_SOUND_GROUP = "DefaultSoundGroup";
	public const string MUSIC_VOLUME_KEY = "MusicVolume";
	public const string GENERAL_VOLUME_KEY = "GlobalVolume";
	
	const int SFX_CHANNELS = 8;
	const int DEFAULT_CHANNELS = 4;
	// Separates the sound keys of a sound script, which play one after the other.
	const char SOUND_SCRIPT_SEPARATOR = ',';

	static BELVONIASoundManager _instance;

	Dictionary<string, BELVONIASoundGroup> _soundGroups = new Dictionary<string, BELVONIASoundGroup>();
	BELVONIASoundGroup _sfxSoundGroup;
	AudioSource _musicSource;
	float _musicVolume = 1.0f;
	float _generalVolume = 1.0f;

	/// <summary>
	/// The manager of the object tagged SOUND_MANAGER_TAG; made on an object of its own when there is none.
	/// </summary>
	public static BELVONIASoundManager Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject soundManagerObject = GameObject.FindGameObjectWithTag(Definitions.SOUND_MANAGER_TAG);
				if(soundManagerObject != null)
				{
					_instance = soundManagerObject.GetComponent<BELVONIASoundManager>();
				}
				if(_instance == null)
				{
					soundManagerObject = new GameObject(Definitions.SOUND_MANAGER_TAG);
					soundManagerObject.tag = Definitions.SOUND_MANAGER_TAG;
					_instance = soundManagerObject.AddComponent<BELVONIASoundManager>();
				}
			}
			return _instance;
		}
	}

	public static AudioClip LoadAudioClip(string resourcePath)
	{
		AudioClip clip = Resources.Load(resourcePath) as AudioClip;
		if(clip == null)
		{
			Debug.Log("Sound not found = " + resourcePath);
		}
		return clip;
	}

	#region Getters & Setters
	public float MusicVolume
	{
		get {return _musicVolume;}
		set
		{
			_musicVolume = value;
			_musicSource.volume = value;
			PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value);
		}
	}

	public float GeneralVolume
	{
		get {return _generalVolume;}
		set
		{
			_generalVolume = value;
			foreach(BELVONIASoundGroup soundGroup in _soundGroups.Values)
			{
				soundGroup.AdjustVolumeForAllChannels(value);
			}
			PlayerPrefs.SetFloat(GENERAL_VOLUME_KEY, value);
		}
	}

	/// <summary>
	/// Loops the clip as background music; the clip already playing goes on, null stops the music.
	/// </summary>
	public AudioClip BackgroundMusicAudioClip
	{
		get {return _musicSource.clip;}
		set
		{
			if(_musicSource.clip == value && _musicSource.isPlaying)
			{
				return;
			}
			_musicSource.clip = value;
			if(value != null)
			{
				_musicSource.Play();
			}
		}
	}
	#endregion

	void Awake()
	{
		// A scene loaded again brings another manager: the one kept across levels stays.
		if(_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		// The instance is set first: each channel adds its AudioSource through Instance.
		_instance = this;
		DontDestroyOnLoad(gameObject);

		if(PlayerPrefs.HasKey(GENERAL_VOLUME_KEY))
		{
			_generalVolume = PlayerPrefs.GetFloat(GENERAL_VOLUME_KEY);
		}
		if(PlayerPrefs.HasKey(MUSIC_VOLUME_KEY))
		{
			_musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY);
		}

		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.loop = true;
		_musicSource.volume = _musicVolume;

		_sfxSoundGroup = AddSoundGroup(SFX_SOUND_GROUP, SFX_CHANNELS, BELVONIASoundGroup.Criterias.ReplaceOldChannelWithSamePriority);
		AddSoundGroup(DEFAULT_SOUND_GROUP, DEFAULT_CHANNELS, BELVONIASoundGroup.Criterias.KeepOldChannelWithSamePriority);
	}

	void OnDestroy()
	{
		if(_instance == this)
		{
			_instance = null;
		}
	}

	void Update()
	{
		foreach(BELVONIASoundGroup soundGroup in _soundGroups.Values)
		{
			soundGroup.Step();
		}
	}

	BELVONIASoundGroup AddSoundGroup(string groupName, int channels, BELVONIASoundGroup.Criterias criteria)
	{
		BELVONIASoundGroup soundGroup = new BELVONIASoundGroup(groupName, channels, criteria);
		soundGroup.AdjustVolumeForAllChannels(_generalVolume);
		_soundGroups.Add(groupName, soundGroup);
		return soundGroup;
	}

	BELVONIASoundGroup GetSoundGroup(string groupName)
	{
		BELVONIASoundGroup soundGroup;
		if(!_soundGroups.TryGetValue(groupName, out soundGroup))
		{
			Debug.Log("No Sound Group = " + groupName);
		}
		return soundGroup;
	}

	public BELVONIASoundChannel PlaySFX(string soundPath)
	{
		return PlaySFX(soundPath, BELVONIASoundChannel.Priorities.Normal, null);
	}

	public BELVONIASoundChannel PlaySFX(string soundPath, BELVONIASoundChannel.Priorities priority)
	{
		return PlaySFX(soundPath, priority, null);
	}

	public BELVONIASoundChannel PlaySFX(string soundPath, BELVONIASoundChannel.Priorities priority, BELVONIASoundChannel.OnPlaybackCompleteDelegate onComplete)
	{
		return _sfxSoundGroup.PlaySound(soundPath, priority, onComplete);
	}

	public BELVONIASoundChannel PlaySound(string soundPath, string soundGroupName, BELVONIASoundChannel.Priorities priority, BELVONIASoundChannel.OnPlaybackCompleteDelegate onComplete)
	{
		BELVONIASoundGroup soundGroup = GetSoundGroup(soundGroupName);
		if(soundGroup == null)
		{
			return null;
		}
		return soundGroup.PlaySound(soundPath, priority, onComplete);
	}

	public BELVONIASoundChannel PlaySoundScript(string soundScript)
	{
		return PlaySoundScript(soundScript, DEFAULT_SOUND_GROUP, BELVONIASoundChannel.Priorities.Normal, null);
	}

	/// <summary>
	/// A sound script is a list of sound keys separated by commas; each key is localized to the
	/// path of its sound and the sounds play in order on one channel.
	/// </summary>
	public BELVONIASoundChannel PlaySoundScript(string soundScript, string soundGroupName, BELVONIASoundChannel.Priorities priority, BELVONIASoundChannel.OnPlaybackCompleteDelegate onComplete)
	{
		BELVONIASoundGroup soundGroup = GetSoundGroup(soundGroupName);
		if(soundGroup == null)
		{
			return null;
		}
		List<string> soundPaths = new List<string>();
		foreach(string soundKey in soundScript.Split(SOUND_SCRIPT_SEPARATOR))
		{
			if(soundKey.Trim().Length > 0)
			{
				soundPaths.Add(BELVONIALocalizer.LocalizeSound(soundKey.Trim()));
			}
		}
		return soundGroup.PlaySoundList(soundPaths, priority, onComplete);
	}

	public void PauseAllPlayingChannels()
	{
		foreach(BELVONIASoundGroup soundGroup in _soundGroups.Values)
		{
			soundGroup.PauseAllPlayingChannels();
		}
	}

	public void ResumeAllChannels()
	{
		foreach(BELVONIASoundGroup soundGroup in _soundGroups.Values)
		{
			soundGroup.ResumeAllChannels();
		}
	}
}
