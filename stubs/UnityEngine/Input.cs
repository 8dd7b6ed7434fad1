// Stand-in for the Unity engine (UnityEngine): Input, Touch. The values come from the host or a test through the
// methods marked "not Unity's" (PressKey, SetTouches, SetMouse); each lasts until the end of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public class Input
	{
		// value: the frame count when it was set; an entry is dropped at the end of a later frame
		static Dictionary<KeyCode, int> keysDown = new Dictionary<KeyCode, int>();
		static Dictionary<KeyCode, int> keysUp = new Dictionary<KeyCode, int>();
		static Touch[] touchList = new Touch[0];
		static int touchesSetAt = -1;
		static Vector3 mouse;
		static bool mouseHeld;
		static int mouseDownAt = -1;
		static int mouseUpAt = -1;

		public static bool multiTouchEnabled = true;

		internal static void Reset()
		{
			keysDown.Clear();
			keysUp.Clear();
			touchList = new Touch[0];
			touchesSetAt = -1;
			mouse = Vector3.zero;
			mouseHeld = false;
			mouseDownAt = -1;
			mouseUpAt = -1;
		}

		internal static void EndFrame()
		{
			int now = Time.frameCount;
			foreach (KeyCode k in new List<KeyCode>(keysUp.Keys))
			{
				if (keysUp[k] < now)
				{
					keysUp.Remove(k);
				}
			}
			foreach (KeyCode k in new List<KeyCode>(keysDown.Keys))
			{
				if (keysDown[k] < now)
				{
					keysDown.Remove(k);
					keysUp[k] = now;
				}
			}
			if (touchesSetAt >= 0 && touchesSetAt < now)
			{
				touchList = new Touch[0];
				touchesSetAt = -1;
			}
			if (mouseDownAt >= 0 && mouseDownAt < now)
			{
				mouseDownAt = -1;
			}
			if (mouseUpAt >= 0 && mouseUpAt < now)
			{
				mouseUpAt = -1;
			}
		}

		// not Unity's: the key goes down now and stays down until the end of the next frame; it is up in the frame after
		public static void PressKey(KeyCode key)
		{
			keysDown[key] = Time.frameCount;
		}

		// not Unity's: these touches are seen now and until the end of the next frame
		public static void SetTouches(params Touch[] touches)
		{
			touchList = touches == null ? new Touch[0] : (Touch[])touches.Clone();
			touchesSetAt = Time.frameCount;
		}

		// not Unity's: moves the mouse; a change of the left button is seen as down/up until the end of the next frame
		public static void SetMouse(Vector3 position, bool leftButtonHeld)
		{
			mouse = position;
			if (leftButtonHeld != mouseHeld)
			{
				mouseHeld = leftButtonHeld;
				if (leftButtonHeld)
				{
					mouseDownAt = Time.frameCount;
				}
				else
				{
					mouseUpAt = Time.frameCount;
				}
			}
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.ContainsKey(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return keysDown.ContainsKey(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.ContainsKey(key);
		}

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDownAt >= 0;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUpAt >= 0;
		}

		public static int touchCount { get { return touchList.Length; } }

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}
	}
}
