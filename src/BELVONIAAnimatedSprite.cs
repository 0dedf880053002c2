using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A timeline of frames, numbered from 1 to TotalFrames and played at frameRate, over the
/// objects below this one. Keyframes place, scale, turn, tint and show those objects; between two
/// keyframes of an object its state is held, or blended when the first one tweens. Labels name the frame
/// where a part of the timeline starts; a part runs up to the next label. When playback comes to the end
/// of a labelled part, OnLabelEnd is called and the label's end action decides: stop there, loop the part,
/// or go on into the next part. Frames follow the real time of the frames, not the scaled game time, so
/// that menus shown while the game is paused (timeScale 0) still animate.
/// </summary>
[ExecuteInEditMode]
public class BELVONIAAnimatedSprite : BELVONIAAnimatedObject
{
	public delegate void OnLabelEndDelegate( BELVONIAAnimatedSprite sender, string label );
	
	public enum LabelEndAction
	{
		Stop,
		Loop,
		Continue
	}
	
	[Serializable]
	public class Label
	{
		public string name;
		public int frame;
		public LabelEndAction endAction;
	}
	
	/// <summary>
	/// State of the object at path (below the animated sprite) from frame on.
	/// </summary>
	[Serializable]
	public class Keyframe
	{
		public string target;
		public int frame = 1;
		public Vector3 position;
		public Vector3 scale = Vector3.one;
		public float rotation;
		public Color color = BELVONIASprite.DEFAULT_SPRITE_COLOR;
		public bool visible = true;
		public bool tween;
	}
	
	public float frameRate = 24f;
	
	/// <summary>
	/// When true, the part of the timeline being shown is played again from its start each time the
	/// object is enabled.
	/// </summary>
	public bool resetAnimationWhenBecameVisible = true;
	
	[SerializeField]
	private int _totalFrames = 1;
	
	[SerializeField]
	private List<Label> _labels = new List<Label>();
	
	[SerializeField]
	private List<Keyframe> _keyframes = new List<Keyframe>();
	
	private int _currentFrame = 1;
	private bool _isPlaying;
	private float _elapsedFrames;
	private float _lastUpdateTime;
	private OnLabelEndDelegate _onLabelEnd;
	
	private Dictionary<string, int> _labelFrames;
	private Dictionary<string, List<Keyframe>> _tracks;
	
	public int TotalFrames
	{
		get { return _totalFrames; }
		set { _totalFrames = Mathf.Max( 1, value ); }
	}
	
	public int CurrentFrame
	{
		get { return _currentFrame; }
	}
	
	public bool IsPlaying
	{
		get { return _isPlaying; }
	}
	
	/// <summary>
	/// The first frame of each label, by name.
	/// </summary>
	public Dictionary<string, int> Labels
	{
		get
		{
			if( _labelFrames == null )
			{
				_labelFrames = new Dictionary<string, int>();
				foreach( Label label in _labels )
				{
					_labelFrames[label.name] = label.frame;
				}
			}
			return _labelFrames;
		}
	}
	
	public OnLabelEndDelegate OnLabelEnd
	{
		get { return _onLabelEnd; } set { _onLabelEnd = value; }
	}
	
	public void AddLabel( string name, int frame, LabelEndAction endAction )
	{
		Label label = new Label();
		label.name = name;
		label.frame = frame;
		label.endAction = endAction;
		_labels.Add( label );
		_labels.Sort( ( a, b ) => a.frame.CompareTo( b.frame ) );
		_labelFrames = null;
		_totalFrames = Mathf.Max( _totalFrames, frame );
	}
	
	public void AddKeyframe( Keyframe keyframe )
	{
		_keyframes.Add( keyframe );
		_tracks = null;
		_totalFrames = Mathf.Max( _totalFrames, keyframe.frame );
	}
	
	
	public void GotoAndPlay( string label )
	{
		GotoAndPlay( label, true );
	}
	
	/// <summary>
	/// Plays from the label. With restart false, a label that is already playing goes on undisturbed.
	/// </summary>
	public void GotoAndPlay( string label, bool restart )
	{
		if( !restart && _isPlaying && GetCurrentLabel() == label )
		{
			return;
		}
		
		if( FindLabelFrame( label ) )
		{
			GotoAndPlay( Labels[label] );
		}
	}
	
	public void GotoAndPlay( int frame )
	{
		GotoFrame( frame );
		_isPlaying = true;
	}
	
	public void GotoAndStop( string label )
	{
		if( FindLabelFrame( label ) )
		{
			GotoFrame( Labels[label] );
			_isPlaying = false;
		}
	}
	
	/// <summary>
	/// Stops at the frame. Without force, a sprite already stopped at that frame is left as it is; with it,
	/// the frame is shown again.
	/// </summary>
	public void GotoAndStop( int frame, bool force )
	{
		bool isSameFrame = !_isPlaying && Mathf.Clamp( frame, 1, _totalFrames ) == _currentFrame;
		_isPlaying = false;
		if( force || !isSameFrame )
		{
			GotoFrame( frame );
		}
	}
	
	/// <summary>
	/// The label of the part of the timeline that holds the current frame, or null before the first label.
	/// </summary>
	public string GetCurrentLabel()
	{
		Label label = GetLabelAt( _currentFrame );
		return label != null ? label.name : null;
	}
	
	/// <summary>
	/// The first animated object found below this one with that name.
	/// </summary>
	public BELVONIAAnimatedObject GetChildByName( string name )
	{
		foreach( BELVONIAAnimatedObject child in gameObject.GetComponentsInChildren<BELVONIAAnimatedObject>() )
		{
			if( child != this && child.name == name )
			{
				return child;
			}
		}
		return null;
	}
	
	
	// A missing label stops the sprite, so code waiting for the end of it does not wait forever.
	private bool FindLabelFrame( string label )
	{
		if( label != null && Labels.ContainsKey( label ) )
		{
			return true;
		}
		Debug.LogWarning( "Label " + label + " not found in " + name );
		_isPlaying = false;
		return false;
	}
	
	private void GotoFrame( int frame )
	{
		_currentFrame = Mathf.Clamp( frame, 1, _totalFrames );
		_elapsedFrames = 0f;
		_lastUpdateTime = Time.realtimeSinceStartup;
		ApplyFrame();
	}
	
	private void OnEnable()
	{
		if( resetAnimationWhenBecameVisible )
		{
			Label label = GetLabelAt( _currentFrame );
			GotoAndPlay( label != null ? label.frame : 1 );
		}
	}
	
	private void Update()
	{
		if( _isPlaying )
		{
			_elapsedFrames += ( Time.realtimeSinceStartup - _lastUpdateTime ) * frameRate;
			_lastUpdateTime = Time.realtimeSinceStartup;
			while( _isPlaying && _elapsedFrames >= 1f )
			{
				_elapsedFrames -= 1f;
				StepFrame();
			}
		}
	}
	
	private void StepFrame()
	{
		Label label = GetLabelAt( _currentFrame );
		int lastFrame = GetLastFrameOfPart( _currentFrame );
		
		if( _currentFrame < lastFrame )
		{
			_currentFrame++;
			ApplyFrame();
			return;
		}
		
		LabelEndAction endAction = LabelEndAction.Continue;
		if( label != null )
		{
			endAction = label.endAction;
			if( _onLabelEnd != null )
			{
				_onLabelEnd( this, label.name );
			}
		}
		
		// The handler may have moved the timeline; then its move stands.
		if( !_isPlaying || _currentFrame != lastFrame )
		{
			return;
		}
		
		if( endAction == LabelEndAction.Loop )
		{
			GotoFrame( label.frame );
		}
		else if( endAction == LabelEndAction.Continue && lastFrame < _totalFrames )
		{
			_currentFrame++;
			ApplyFrame();
		}
		else
		{
			_isPlaying = false;
		}
	}
	
	private Label GetLabelAt( int frame )
	{
		Label result = null;
		foreach( Label label in _labels )
		{
			if( label.frame <= frame )
			{
				result = label;
			}
		}
		return result;
	}
	
	// The frame before the next label, or the last frame of the timeline.
	private int GetLastFrameOfPart( int frame )
	{
		foreach( Label label in _labels )
		{
			if( label.frame > frame )
			{
				return label.frame - 1;
			}
		}
		return _totalFrames;
	}
	
	private void ApplyFrame()
	{
		if( _tracks == null )
		{
			_tracks = new Dictionary<string, List<Keyframe>>();
			foreach( Keyframe keyframe in _keyframes )
			{
				if( !_tracks.ContainsKey( keyframe.target ) )
				{
					_tracks[keyframe.target] = new List<Keyframe>();
				}
				_tracks[keyframe.target].Add( keyframe );
			}
			foreach( List<Keyframe> track in _tracks.Values )
			{
				track.Sort( ( a, b ) => a.frame.CompareTo( b.frame ) );
			}
		}
		
		foreach( KeyValuePair<string, List<Keyframe>> track in _tracks )
		{
			Transform target = transform.Find( track.Key );
			if( target != null )
			{
				ApplyTrack( target, track.Value );
			}
		}
	}
	
	private void ApplyTrack( Transform target, List<Keyframe> track )
	{
		int index = -1;
		for( int i = 0; i < track.Count && track[i].frame <= _currentFrame; i++ )
		{
			index = i;
		}
		if( index < 0 )
		{
			return;
		}
		
		Keyframe from = track[index];
		Keyframe to = from;
		float t = 0f;
		if( from.tween && index + 1 < track.Count )
		{
			to = track[index + 1];
			t = (float)( _currentFrame - from.frame ) / ( to.frame - from.frame );
		}
		
		BELVONIAAnimatedObject animatedObject = target.GetComponent<BELVONIAAnimatedObject>();
		if( animatedObject == null || !animatedObject.IsPositionUpdateDisabled )
		{
			target.localPosition = Vector3.Lerp( from.position, to.position, t );
		}
		target.localScale = Vector3.Lerp( from.scale, to.scale, t );
		target.localRotation = Quaternion.Euler( 0f, 0f, Mathf.Lerp( from.rotation, to.rotation, t ) );
		
		Color color = Color.Lerp( from.color, to.color, t );
		BELVONIASprite sprite = target.GetComponent<BELVONIASprite>();
		if( sprite != null && sprite.Color != color )
		{
			sprite.Color = color;
		}
		BELVONIAText text = target.GetComponent<BELVONIAText>();
		if( text != null && text.Font != null && text.Color != color )
		{
			text.Color = color;
		}
		
		Renderer targetRenderer = target.GetComponent<Renderer>();
		if( targetRenderer != null )
		{
			targetRenderer.enabled = from.visible;
		}
	}
}
