// Stand-in for the Unity engine (UnityEngine): the plain enums src and the engine stand-in use (keys, touch phases, languages, platforms, message options, Space).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		/// <summary>
		/// Only some of Unity's keys; the ones listed keep Unity's numbers.
		/// </summary>
		Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown,
		Hungarian = Hugarian
	}

	public enum RuntimePlatform
	{
		/// <summary>
		/// Only some of Unity's platforms, at Unity's numbers.
		/// </summary>
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SendMessageOptions
	{
		RequireReceiver, DontRequireReceiver
	}

	public enum Space
	{
		World, Self
	}
}
