// Stand-in for the Unity engine's legacy Animation component and its AnimationState: named clips with their lengths, played in game time (no curves are sampled, nothing moves).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Animation : Behaviour
	{
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_ClipNames = new List<string>();

		// Built from the clips for each instance, so a copy made by Instantiate plays on its own.
		List<AnimationState> _states;

		List<AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new List<AnimationState>();
					for (int i = 0; i < m_Clips.Count; i++) _states.Add(new AnimationState(m_Clips[i], m_ClipNames[i]));
				}
				return _states;
			}
		}

		/// <summary>Adds a clip under a name; a clip already held under that name is replaced.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			int index = m_ClipNames.IndexOf(newName);
			if (index >= 0)
			{
				m_Clips[index] = clip;
				States[index] = new AnimationState(clip, newName);
				return;
			}
			m_Clips.Add(clip);
			m_ClipNames.Add(newName);
			States.Add(new AnimationState(clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state == null ? null : state.clip;
		}

		public AnimationState this[string name]
		{
			get { return States.Find(s => s.name == name); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		/// <summary>Plays the named clip and stops (rewinds) the others; a clip already playing goes on from where it is.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in States)
				if (other != state) other.Rewind();
			state.enabled = true;
			return true;
		}

		/// <summary>Nothing is drawn, so a cross-fade is a Play.</summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		protected internal override void EngineUpdate()
		{
			foreach (AnimationState state in States)
				if (state.enabled) state.Advance(Time.deltaTime);
		}
	}

	public class AnimationState
	{
		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			speed = 1f;
		}

		public string name { get; private set; }
		public AnimationClip clip { get; private set; }
		public float length { get { return clip.length; } }
		public float time { get; set; }
		public float speed { get; set; }
		public bool enabled { get; set; }

		internal void Rewind()
		{
			enabled = false;
			time = 0f;
		}

		/// <summary>Moves the time on by speed; a clip that plays once stops and rewinds when it runs past either end.</summary>
		internal void Advance(float deltaTime)
		{
			time += deltaTime * speed;
			if (clip.wrapMode != WrapMode.Default && clip.wrapMode != WrapMode.Once) return;
			if (speed >= 0f ? time >= length : time <= 0f) Rewind();
		}
	}
}
