/*
 * Animates one float from a start value to an end value with HOTween and passes each step to a
 * callback. Every overload ends in the full Start, which tweens the field of a throwaway
 * SimpleTween by name. StartInAndOut chains two such tweens into a Sequence that goes out and
 * back.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class SimpleTween
{
	/// <summary>
	/// HOTween finds this field through the name "val" given to Prop, so the field name and that
	/// string must match.
	/// </summary>
	public float val;

	public static Tweener Start(float fromVal, float toVal, float duration, Action<float> onUpdate)
	{
		return Start(fromVal, toVal, duration, 0f, EaseType.EaseOutExpo, onUpdate);
	}

	public static Tweener Start(float fromVal, float toVal, float duration, EaseType ease, Action<float> onUpdate)
	{
		return Start(fromVal, toVal, duration, 0f, ease, onUpdate);
	}

	public static Tweener Start(float fromVal, float toVal, float duration, EaseType ease, Action<float> onUpdate, Action onComplete)
	{
		return Start(fromVal, toVal, duration, 0f, ease, onUpdate, onComplete);
	}

	public static Tweener Start(float fromVal, float toVal, float duration, float delay, EaseType ease, Action<float> onUpdate, Action onComplete = null)
	{
		// Only an exact zero lands here. The end value and onComplete are delivered at once and
		// null is returned, so callers must allow a null Tweener.
		if (duration.Equals(0f))
		{
			onUpdate(toVal);
			if (onComplete != null)
			{
				onComplete();
			}
			return null;
		}
		SimpleTween tweenVal = new SimpleTween();
		tweenVal.val = fromVal;
		TweenParms tweenParms = new TweenParms();
		tweenParms.Ease(ease);
		tweenParms.Prop("val", toVal);
		tweenParms.OnUpdate((TweenDelegate.TweenCallback)delegate
		{
			onUpdate(tweenVal.val);
		});
		if (onComplete != null)
		{
			tweenParms.OnComplete((TweenDelegate.TweenCallback)delegate
			{
				onComplete();
			});
		}
		Tweener result = HOTween.To(tweenVal, duration, tweenParms);
		// Sends fromVal right away, before HOTween's first update arrives.
		onUpdate(fromVal);
		return result;
	}

	public static Sequence StartInAndOut(float fromVal, float toVal, float duration, EaseType ease, Action<float> onUpdate)
	{
		if (duration.Equals(0f))
		{
			onUpdate(toVal);
			return null;
		}
		SimpleTween tweenVal = new SimpleTween();
		tweenVal.val = fromVal;
		Sequence result = new Sequence();
		// With duration 2, each half lasts 1 second. Both halves move the same tweenVal, so the
		// return leg starts where the first leg ended.
		result.Append(HOTween.To(tweenVal, duration * 0.5f, new TweenParms().Ease(ease).Prop("val", toVal)
			.OnUpdate((TweenDelegate.TweenCallback)delegate
			{
				onUpdate(tweenVal.val);
			})));
		result.Append(HOTween.To(tweenVal, duration * 0.5f, new TweenParms().Ease(ease).Prop("val", fromVal)
			.OnUpdate((TweenDelegate.TweenCallback)delegate
			{
				onUpdate(tweenVal.val);
			})));
		result.Play();
		onUpdate(fromVal);
		return result;
	}
}
