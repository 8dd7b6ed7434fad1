// Stand-in for GoKit (global namespace): the chained settings of a tween (ease, properties, iterations).
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	internal GoEaseType easeType = GoEaseType.Linear;
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig addTweenProperty(AbstractTweenProperty property)
	{
		properties.Add(property);
		return this;
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative, false));
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative, true));
	}

	/// <summary>Shakes scale or rotation by up to the magnitude, fading out over the tween, every frameMod-th frame.</summary>
	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType, int frameMod = 1, bool useLocalProperties = false)
	{
		// In this stub the useLocalProperties argument is dropped and there is no Position shake
		// type, so a rotation shake always works on localRotation; GoKit's own shake passes that
		// flag on to pick local or world values.
		return addTweenProperty(new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod));
	}

	/// <summary>Number of passes, -1 for ever; PingPong plays every second pass backwards.</summary>
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}
}

public enum GoEaseType
{
	Linear,
	SineIn,
	SineOut,
	CubeInOut,
	QuintOut,
	BackIn,
	BackOut,
	BounceIn
}

internal static class GoEase
{
	internal static float Evaluate(GoEaseType type, float t)
	{
		t = t < 0f ? 0f : t > 1f ? 1f : t;
		switch (type)
		{
			case GoEaseType.SineIn:
				return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case GoEaseType.SineOut:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			case GoEaseType.CubeInOut:
				return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case GoEaseType.QuintOut:
				return 1f - Mathf.Pow(1f - t, 5f);
			case GoEaseType.BackIn:
				return t * t * (2.70158f * t - 1.70158f);
			case GoEaseType.BackOut:
				float u = t - 1f;
				return 1f + u * u * (2.70158f * u + 1.70158f);
			case GoEaseType.BounceIn:
				return 1f - BounceOut(1f - t);
			default:
				return t;
		}
	}

	private static float BounceOut(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
