// Stand-in for the Unity engine (UnityEngine): Time. Game time moves by a fixed step a frame, never by the wall clock.
namespace UnityEngine
{
	public class Time
	{
		// one frame lasts this long in unscaled time
		internal const float FrameStep = 1f / 30f;

		// the clocks add up in double so that N frames make N steps exactly enough for timers
		static double gameTime;
		static double unscaled;
		static float delta = FrameStep;
		static double fixedTimeValue;
		static float fixedStep = 0.02f;
		static float scale = 1f;
		static int frames;
		static bool inFixedStep;

		internal static void Reset()
		{
			gameTime = 0f;
			unscaled = 0f;
			delta = FrameStep;
			fixedTimeValue = 0f;
			fixedStep = 0.02f;
			scale = 1f;
			frames = 0;
			inFixedStep = false;
		}

		internal static void BeginFrame()
		{
			frames++;
			unscaled += 1.0 / 30.0;
			delta = FrameStep * scale;
			gameTime += scale / 30.0;
		}

		// moves fixed time one step if game time has reached it; time and deltaTime read the fixed clock until it returns false
		internal static bool NextFixedStep()
		{
			if (fixedStep <= 0f || fixedTimeValue + fixedStep > gameTime + Epsilon)
			{
				inFixedStep = false;
				return false;
			}
			fixedTimeValue += fixedStep;
			inFixedStep = true;
			return true;
		}

		// timers (WaitForSeconds, Invoke, Destroy delays, clips) count as done this close to their end
		internal const float Epsilon = 1e-4f;

		internal static bool Reached(float when)
		{
			return time + Epsilon >= when;
		}

		public static float time { get { return (float)(inFixedStep ? fixedTimeValue : gameTime); } }
		public static float deltaTime { get { return inFixedStep ? fixedStep : delta; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get { return FrameStep; } }
		public static float unscaledTime { get { return (float)unscaled; } }
		public static float fixedTime { get { return (float)fixedTimeValue; } }
		public static float realtimeSinceStartup { get { return (float)unscaled; } }
		public static int frameCount { get { return frames; } }

		public static float fixedDeltaTime
		{
			get { return fixedStep; }
			set { fixedStep = value; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}
	}
}
