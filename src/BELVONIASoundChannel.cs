/*
 * Plays a list of clips one after another on its own AudioSource, which the constructor adds to
 * the sound manager's game object. A group picks the channel and sets its priority. The channel
 * only advances when Step is called, moving to the next clip once the source has stopped. After
 * the last clip, Stop clears the clips, drops the priority to Low and fires the completion
 * callback once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BELVONIASoundChannel {
	public delegate void OnPlaybackCompleteDelegate(BELVONIASoundChannel sender);
	
	public enum Priorities{Low, Normal, Highest, StopAll}
	BELVONIASoundGroup _parentSoundGroup;
	AudioSource _channel;
	
	int _soundIndex;
	 
	List<AudioClip> _audioClips = new List<AudioClip>();
	AudioClip _currentAudioClip;
	
	Priorities _priority;
	
	OnPlaybackCompleteDelegate _onSoundPlaybackComplete;
	
	bool _isPaused;
	
	#region Getters & Setters
	public bool IsPlaying
	{
		// True while any clip is assigned, including while paused or between two clips; only Stop
		// clears it.
		get{return _channel.clip != null;}	
	}
	
	public bool IsPaused
	{
		get{return _isPaused;}
		set
		{
			if(_isPaused != value)
			{
				_isPaused = value;
				if(value)
				{
					_channel.Pause();
				}
				else
				{
					_channel.Play();
				}
			}
		}
	}
	
	public bool IsMuted
	{
		get{return _channel.mute;}
		set
		{
			if(_channel.mute != value)
			{
				_channel.mute = value;
			}
		}
	}

	public Priorities Priority
	{
		get{return _priority;}
		set{_priority = value;}
	}

	public OnPlaybackCompleteDelegate OnSoundPlaybackComplete
	{
		get{return _onSoundPlaybackComplete;}
		set{_onSoundPlaybackComplete = value;}
	}
	
	public BELVONIASoundGroup ParentSoundGroup
	{
		get{return _parentSoundGroup;}
	}
	#endregion
	
	public BELVONIASoundChannel(BELVONIASoundGroup parentGroup) {
		_channel = BELVONIASoundManager.Instance.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		_soundIndex = 0;
		_parentSoundGroup = parentGroup;
	}
	
	public void Step()
	{
		// The pause check is needed because a paused AudioSource reports isPlaying as false, which
		// would otherwise look like the end of the clip.
		if(!_isPaused && _channel.clip != null && !_channel.isPlaying)
		{
			int soundIndex = _soundIndex + 1;
			if(_audioClips.Count > soundIndex)
			{
				PlaySoundAtIndex(soundIndex);
			}
			else
			{
				Stop();
			}
		}
	}
	 
	void NotifyOnSoundPlaybackComplete()
	{	
		if(_onSoundPlaybackComplete != null)
		{
			// Cleared before the call so it fires once, and a callback that starts new playback
			// can store a new one without it being wiped.
			OnPlaybackCompleteDelegate call = _onSoundPlaybackComplete;
			_onSoundPlaybackComplete = null;
			call(this);
		}
	}

	/// <summary>
	/// Clips that fail to load are skipped, and the returned length sums only the loaded ones:
	/// clips of 2.5 s and 1.0 s plus one bad path return 3.5. If none load, nothing plays.
	/// </summary>
	public float PlaySoundList(string[] pLocations, OnPlaybackCompleteDelegate pCallback)
	{
		float totalClipsLength = 0;
		
		_soundIndex = 0;
		_onSoundPlaybackComplete = pCallback;
		
		_audioClips.Clear();
		for(int i = 0;  i < pLocations.Length; i++)
		{
			AudioClip audioClip = BELVONIASoundManager.LoadAudioClip(pLocations[i]);
			
			if(audioClip)
			{
				_audioClips.Add(audioClip);
				totalClipsLength += audioClip.length;
			}
		}
		PlaySoundAtIndex(_soundIndex);
		
		return totalClipsLength;
	}

	void PlaySoundAtIndex(int soundIndex)
	{
		if(_audioClips.Count > soundIndex)
		{
			_soundIndex = soundIndex;

			_channel.clip = _audioClips[soundIndex];
			_isPaused = false;
			// Volume is reset to the manager's general volume on every clip, so AdjustVolume holds
			// only until the next clip starts.
			_channel.volume = BELVONIASoundManager.Instance.GeneralVolume;
			_channel.Play();
		}
	}

	public void Stop()
	{
		if(IsPlaying)
		{
			_channel.Stop();
			_channel.clip = null;
			_audioClips.Clear();
			_priority = Priorities.Low;
			
			NotifyOnSoundPlaybackComplete();
		}
	}

	public void AdjustVolume(float newVolume)
	{
		_channel.volume = newVolume;
	}
	
	public float GetVolume()
	{
		return _channel.volume;
	}
	
	public float PlaySound(List<string> pClips, OnPlaybackCompleteDelegate pCallback)
	{
		return PlaySoundList(pClips.ToArray(), pCallback);
	}

	public AudioSource Channel
	{
		get{return _channel;}
	}
}
