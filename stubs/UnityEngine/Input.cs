// Stand-in for the Unity engine's Input: mouse, keys, touches and tilt, set by the Player or a test before a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Input
	{
		static readonly bool[] buttons = new bool[3];
		static readonly bool[] buttonsBefore = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
		static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		public static void SetMouseButton(int button, bool down) { buttons[button] = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetTouches(params Touch[] touches) { touchList = touches ?? new Touch[0]; }

		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !buttonsBefore[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && buttonsBefore[button]; }

		/// <summary>
		/// Mouse0 to Mouse2 come from the key set, not from SetMouseButton; in Unity they follow
		/// the mouse buttons.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysBefore.Contains(key); }

		/// <summary>The keyboard axes, unsmoothed: "Horizontal" from the left/right arrows or A/D, "Vertical" from up/down or S/W.</summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return Axis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
				case "Vertical": return Axis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
				// An unknown axis gives 0 here; Unity throws an ArgumentException for an axis that
				// is not set up.
				default: return 0f;
			}
		}

		static float Axis(KeyCode neg, KeyCode neg2, KeyCode pos, KeyCode pos2)
		{
			float v = 0f;
			if (GetKey(neg) || GetKey(neg2)) v -= 1f;
			if (GetKey(pos) || GetKey(pos2)) v += 1f;
			return v;
		}

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		internal static void EndFrame()
		{
			buttons.CopyTo(buttonsBefore, 0);
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
		}

		internal static void ResetState()
		{
			for (int i = 0; i < buttons.Length; i++) { buttons[i] = false; buttonsBefore[i] = false; }
			keys.Clear();
			keysBefore.Clear();
			touchList = new Touch[0];
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
			inputString = string.Empty;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public partial struct Touch
	{
		public Touch(int fingerId, Vector2 position, TouchPhase phase) : this(fingerId, position, Vector2.zero, phase) { }

		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.deltaPosition = deltaPosition;
			this.phase = phase;
			// tapCount is fixed at 1; Unity counts quick successive taps.
			tapCount = 1;
			// Unity's touch deltaTime is the time since the touch last changed, not the frame
			// time.
			deltaTime = Time.deltaTime;
		}

		public int fingerId { get; private set; }
		public Vector2 position { get; private set; }
		public Vector2 deltaPosition { get; private set; }
		public TouchPhase phase { get; private set; }
		public int tapCount { get; private set; }
		public float deltaTime { get; private set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
