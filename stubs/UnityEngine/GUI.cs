// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is drawn; a button reports a click only
// when the host or a test asked for it with GUI.Click (not Unity's).
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		static List<string> clicks = new List<string>();

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static int depth;

		// not Unity's: the next button drawn with this text returns true once
		public static void Click(string text)
		{
			clicks.Add(text);
		}

		internal static void Reset()
		{
			clicks.Clear();
		}

		internal static bool Pressed(string text)
		{
			return clicks.Remove(text);
		}

		public static bool Button(Rect position, string text)
		{
			return Pressed(text);
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static string TextField(Rect position, string text)
		{
			return text;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	public class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Pressed(text);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return text;
		}

		public static void Space(float pixels)
		{
		}

		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}
	}

	public sealed class GUILayoutOption
	{
	}
}
