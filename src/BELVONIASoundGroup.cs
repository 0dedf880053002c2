/*
 * Owns a fixed set of channels created up front and routes each play request to one of them by
 * priority. A request takes an idle channel first, or else one whose priority the new sound beats
 * under the group's criteria. The chosen channel is stopped, given the new priority and started on
 * the list; StopAll instead silences the whole group and reuses the first channel. Step must be
 * called regularly so channels advance and report completion.
 */
using System.Collections.Generic;
using UnityEngine;

public class BELVONIASoundGroup {

	public enum Criterias
	{
		ReplaceOldChannelWithSamePriority,
		KeepOldChannelWithSamePriority
	}

	Criterias _criteria;
	string _name;
	List<BELVONIASoundChannel> _channels = new List<BELVONIASoundChannel>();
	
	bool _isPaused;
	bool _isMuted;
	
	public BELVONIASoundGroup(string pName, int pChannels, Criterias criteria) {
		_name = pName;
		_criteria = criteria;
		for(int i = 0; i < pChannels; i++){
			_channels.Add(new BELVONIASoundChannel(this));
		}
	}

	#region Getters & Setters
	public string Name
	{
		get {return _name;}
	}
	
	public List<BELVONIASoundChannel> Channels
	{
		get {return _channels;}
	}
	
	/// <summary>
	/// The group flag forwards to channels only when it changes, and PauseAllPlayingChannels and
	/// ResumeAllChannels set channels without touching it, so the two can differ.
	/// </summary>
	public bool IsPaused
	{
		get {return _isPaused;}
		set
		{
			if(_isPaused != value)
			{
				_isPaused = value;
				foreach(BELVONIASoundChannel channel in _channels)
				{
					channel.IsPaused = value;
				}
			}
		}
	}
	
	public bool IsMuted
	{
		get {return _isMuted;}
		set
		{
			if(_isMuted != value)
			{
				_isMuted = value;
				foreach(BELVONIASoundChannel channel in _channels)
				{
					channel.IsMuted = value;
				}
			}
		}
	}
	#endregion
	
	public BELVONIASoundChannel PlaySound(string pLocation, BELVONIASoundChannel.Priorities pPriority, BELVONIASoundChannel.OnPlaybackCompleteDelegate pCallback)
	{
		List<string> list = new List<string>();
		list.Add(pLocation);
		return PlaySoundList(list, pPriority, pCallback);		
	}
	
	public BELVONIASoundChannel PlaySoundList(List<string> pList, BELVONIASoundChannel.Priorities pPriority, BELVONIASoundChannel.OnPlaybackCompleteDelegate pCallback)
	{
		return PlaySoundList(pList.ToArray(), pPriority, pCallback);
	}
	
	public BELVONIASoundChannel PlaySoundList(string[] pList, BELVONIASoundChannel.Priorities pPriority, BELVONIASoundChannel.OnPlaybackCompleteDelegate pCallback)
	{
		BELVONIASoundChannel sourceChannel = GetNextSoundChannel(pPriority);
		if(sourceChannel != null)
		{
			if(pPriority == BELVONIASoundChannel.Priorities.StopAll)
			{
				StopAllChannels();
			}
			else
			{
				// Stopping before setting the priority matters: Stop resets the priority to Low
				// and fires the old sound's callback.
				sourceChannel.Stop();
			}
			
			sourceChannel.Priority = pPriority;
			
			sourceChannel.PlaySoundList(pList, pCallback);
			return sourceChannel;
		}
		else
		{
			if(pList.Length > 0)
			{
				Debug.Log("No Channel Avaidable to play Sound = " + pList[0]);
			}
		}
		return null;
	}
	
	public void Step(){
		foreach(BELVONIASoundChannel channel in _channels)
		{
			channel.Step();
		}
	}
	 
	public void StopAllChannels()
	{
		foreach(BELVONIASoundChannel channel in _channels)
		{
			channel.Stop();
		}
	}

	BELVONIASoundChannel GetNextSoundChannel(BELVONIASoundChannel.Priorities priority)
	{
		//Stop all sounds for this group since the player tried to play a critical sound like a song.
		if(priority == BELVONIASoundChannel.Priorities.StopAll)
		{
			// StopAll takes the first channel whatever is playing on it.
			return _channels[0];
		}
		//Find the first channel that doesn't have play a sound
		foreach(BELVONIASoundChannel channel in _channels)
		{
			if(!channel.IsPlaying)
			{
				return channel;
			}
		}
		
		//If there's not a available channel, find one with no Priority over the new channel.
		foreach(BELVONIASoundChannel channel in _channels)
		{
			// Priorities compare by enum order Low < Normal < Highest < StopAll. With both
			// channels busy at Normal and Low and a new Normal sound, KeepOld skips the first
			// (Normal > Normal is false) and takes the second, while ReplaceOld takes the first,
			// since Normal >= Normal.
			if((_criteria == Criterias.KeepOldChannelWithSamePriority && priority > channel.Priority) ||
			   (_criteria == Criterias.ReplaceOldChannelWithSamePriority && priority >= channel.Priority))
			{
				return channel;
			}	
		}
		
		// Null means every channel holds a sound that the new priority does not beat, or the group
		// has no channels.
		return null;
	}
	
	public void AdjustVolumeForAllChannels(float volumeValue){
		foreach(BELVONIASoundChannel channel in _channels)
		{
			channel.AdjustVolume(volumeValue);
		}
	}
	
	public void PauseAllPlayingChannels()
	{
		foreach(BELVONIASoundChannel channel in _channels)
		{
			if(channel.IsPlaying)
			{
				channel.IsPaused = true;
			}
		}
	}
	
	public void ResumeAllChannels()
	{
		foreach(BELVONIASoundChannel channel in _channels)
		{
			channel.IsPaused = false;
		}
	}
}
