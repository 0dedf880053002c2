// Small working replacement for the FingerGestures input library: its static finger events, raised each frame from Input's touches, or from the mouse when no finger is on the screen.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first subscription puts one recognizer in the scene (kept across level loads). Each frame it
/// compares the fingers on the screen with the last frame: a new finger is a down, a finger gone is an
/// up (after a drag end if it was dragging), and a finger that moved DRAG_THRESHOLD pixels from where it
/// went down begins a drag, whose later moves are drag moves. The mouse's left button is finger 0.
/// </summary>
public class FingerGestures : MonoBehaviour
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);

	const float DRAG_THRESHOLD = 5f;

	static FingerGestures _instance;
	static FingerDownEventHandler _onFingerDown;
	static FingerUpEventHandler _onFingerUp;
	static FingerDragBeginEventHandler _onFingerDragBegin;
	static FingerDragMoveEventHandler _onFingerDragMove;
	static FingerDragEndEventHandler _onFingerDragEnd;

	class Finger
	{
		public Vector2 startPos;
		public Vector2 lastPos;
		public float downTime;
		public bool dragging;
	}

	readonly Dictionary<int, Finger> _fingers = new Dictionary<int, Finger>();

	public static event FingerDownEventHandler OnFingerDown
	{
		add { EnsureInstance(); _onFingerDown += value; }
		remove { _onFingerDown -= value; }
	}

	public static event FingerUpEventHandler OnFingerUp
	{
		add { EnsureInstance(); _onFingerUp += value; }
		remove { _onFingerUp -= value; }
	}

	public static event FingerDragBeginEventHandler OnFingerDragBegin
	{
		add { EnsureInstance(); _onFingerDragBegin += value; }
		remove { _onFingerDragBegin -= value; }
	}

	public static event FingerDragMoveEventHandler OnFingerDragMove
	{
		add { EnsureInstance(); _onFingerDragMove += value; }
		remove { _onFingerDragMove -= value; }
	}

	public static event FingerDragEndEventHandler OnFingerDragEnd
	{
		add { EnsureInstance(); _onFingerDragEnd += value; }
		remove { _onFingerDragEnd -= value; }
	}

	/// <summary>A recognizer that is gone (the engine was reset) takes its listeners with it.</summary>
	static void EnsureInstance()
	{
		if (_instance)
			return;
		if (!ReferenceEquals(_instance, null))
		{
			_onFingerDown = null;
			_onFingerUp = null;
			_onFingerDragBegin = null;
			_onFingerDragMove = null;
			_onFingerDragEnd = null;
		}
		GameObject recognizer = new GameObject("FingerGestures");
		DontDestroyOnLoad(recognizer);
		_instance = recognizer.AddComponent<FingerGestures>();
	}

	void Update()
	{
		Dictionary<int, Vector2> touching = new Dictionary<int, Vector2>();
		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
					touching[touch.fingerId] = touch.position;
			}
		}
		else if (Input.GetMouseButton(0))
		{
			touching[0] = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}

		foreach (KeyValuePair<int, Finger> entry in new List<KeyValuePair<int, Finger>>(_fingers))
		{
			if (touching.ContainsKey(entry.Key))
				continue;
			_fingers.Remove(entry.Key);
			if (entry.Value.dragging && _onFingerDragEnd != null)
				_onFingerDragEnd(entry.Key, entry.Value.lastPos);
			if (_onFingerUp != null)
				_onFingerUp(entry.Key, entry.Value.lastPos, Time.time - entry.Value.downTime);
		}

		foreach (KeyValuePair<int, Vector2> entry in touching)
		{
			Finger finger;
			Vector2 position = entry.Value;
			if (!_fingers.TryGetValue(entry.Key, out finger))
			{
				_fingers[entry.Key] = new Finger { startPos = position, lastPos = position, downTime = Time.time };
				if (_onFingerDown != null)
					_onFingerDown(entry.Key, position);
				continue;
			}
			if (position == finger.lastPos)
				continue;
			Vector2 delta = position - finger.lastPos;
			finger.lastPos = position;
			if (finger.dragging)
			{
				if (_onFingerDragMove != null)
					_onFingerDragMove(entry.Key, position, delta);
			}
			else if ((position - finger.startPos).magnitude >= DRAG_THRESHOLD)
			{
				finger.dragging = true;
				if (_onFingerDragBegin != null)
					_onFingerDragBegin(entry.Key, position, finger.startPos);
			}
		}
	}
}
