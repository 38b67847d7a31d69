// Stand-in for the Unity engine: Input (touches, mouse, a key and device orientation, fed by UnityEngine.StandIn.InputFeed).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum DeviceOrientation { Unknown, FaceDown = 6 }

	public enum KeyCode { Space = 32, A = 97, F = 102, G = 103, Q = 113, S = 115, X = 120 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly List<Touch> s_touches = new List<Touch>();
		internal static bool s_mouseHeld, s_mouseDown, s_mouseUp;
		internal static Vector3 s_mousePosition;

		public static int touchCount { get { return s_touches.Count; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static Vector3 mousePosition { get { return s_mousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
		public static bool GetKey(KeyCode key) { return StandIn.InputFeed.Key == key; }
		public static bool GetKeyDown(KeyCode key) { return StandIn.InputFeed.Key == key; }
		public static DeviceOrientation deviceOrientation { get { return StandIn.InputFeed.Orientation; } }

		// End of every frame: the key and one-frame mouse flags clear, Began/Moved touches become Stationary and Ended/Canceled ones go away.
		internal static void EndFrame()
		{
			s_mouseDown = s_mouseUp = false;
			StandIn.InputFeed.Key = null;
			s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < s_touches.Count; i++) {
				Touch t = s_touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				s_touches[i] = t;
			}
		}
	}
}

namespace UnityEngine.StandIn
{
	// Host and tests feed input between frames; it is seen by the next Step.
	// Tap: SetTouch(Began, p), Step; SetTouch(Ended, p), Step.
	// Swipe: SetTouch(Began, p), Step; SetTouch(Moved, p + d, d), Step (a few times); SetTouch(Ended, ...), Step.
	// Finger 0 also drives the mouse (button 0 and mousePosition), as Unity does on a touch device.
	// Key: down and held for the next Step only; Orientation: until changed.
	public static class InputFeed
	{
		public static KeyCode? Key;
		public static DeviceOrientation Orientation;

		public static void SetTouch(TouchPhase phase, Vector2 position, Vector2 delta = default(Vector2), int fingerId = 0)
		{
			Input.s_touches.RemoveAll(t => t.fingerId == fingerId);
			Input.s_touches.Add(new Touch { fingerId = fingerId, position = position, deltaPosition = delta, phase = phase });
			if (fingerId == 0)
				SetMouse(phase != TouchPhase.Ended && phase != TouchPhase.Canceled, position);
		}

		public static void SetMouse(bool held, Vector2 position)
		{
			if (held && !Input.s_mouseHeld) Input.s_mouseDown = true;
			if (!held && Input.s_mouseHeld) Input.s_mouseUp = true;
			Input.s_mouseHeld = held;
			Input.s_mousePosition = new Vector3(position.x, position.y, 0f);
		}

		public static void Clear()
		{
			Input.s_touches.Clear();
			Input.s_mouseHeld = Input.s_mouseDown = Input.s_mouseUp = false;
			Input.s_mousePosition = Vector3.zero;
			Key = null;
			Orientation = DeviceOrientation.Unknown;
		}
	}
}
