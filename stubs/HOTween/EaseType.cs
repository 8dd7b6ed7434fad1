// Stand-in for HOTween (Holoville.HOTween): ease and loop types, and the ease curves.
using System;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseInOutSine,
		EaseInStrong,
		EaseOutExpo,
		EaseOutBack
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	internal static class EaseCurve
	{
		/// <summary>Maps linear progress t in [0, 1] to eased progress (Back overshoots past 1).</summary>
		internal static float Evaluate(EaseType type, float t)
		{
			t = t < 0f ? 0f : t > 1f ? 1f : t;
			switch (type)
			{
				case EaseType.EaseOutQuad:
					return t * (2f - t);
				case EaseType.EaseInOutSine:
					return (float)(0.5 - 0.5 * Math.Cos(Math.PI * t));
				case EaseType.EaseInStrong:
					return t * t * t * t * t;
				case EaseType.EaseOutExpo:
					return t >= 1f ? 1f : (float)(1.0 - Math.Pow(2.0, -10.0 * t));
				case EaseType.EaseOutBack:
					float u = t - 1f;
					return 1f + u * u * (2.70158f * u + 1.70158f);
				default:
					return t;
			}
		}
	}
}
