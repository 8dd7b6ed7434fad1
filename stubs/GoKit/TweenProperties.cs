// Stand-in for GoKit (global namespace): the tweenable properties (position, scale, shake, a named colour).
using System.Reflection;
using UnityEngine;

public abstract class AbstractTweenProperty
{
	internal abstract void Prepare(object target);

	/// <summary>t is the eased progress; atEnd is set on the last step of a pass.</summary>
	internal abstract void Apply(object target, float t, bool atEnd);

	/// <summary>
	/// Here any Component or GameObject target is taken through its transform, and any other target
	/// gives null, so the transform properties then fail in Prepare; GoKit's own transform
	/// properties accept only a Transform as target.
	/// </summary>
	internal static Transform TransformOf(object target)
	{
		Transform tr = target as Transform;
		if (tr == null && target is Component)
		{
			tr = ((Component)target).transform;
		}
		if (tr == null && target is GameObject)
		{
			tr = ((GameObject)target).transform;
		}
		return tr;
	}
}

public class PositionTweenProperty : AbstractTweenProperty
{
	private Vector3 endValue;
	private bool isRelative;
	private bool useLocalPosition;
	private Vector3 start;
	private Vector3 end;

	public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false)
	{
		this.endValue = endValue;
		this.isRelative = isRelative;
		this.useLocalPosition = useLocalPosition;
	}

	internal override void Prepare(object target)
	{
		Transform tr = TransformOf(target);
		start = useLocalPosition ? tr.localPosition : tr.position;
		end = isRelative ? start + endValue : endValue;
	}

	internal override void Apply(object target, float t, bool atEnd)
	{
		Transform tr = TransformOf(target);
		if (useLocalPosition)
		{
			tr.localPosition = start + (end - start) * t;
		}
		else
		{
			tr.position = start + (end - start) * t;
		}
	}
}

public class ScaleTweenProperty : AbstractTweenProperty
{
	private Vector3 endValue;
	private bool isRelative;
	private Vector3 start;
	private Vector3 end;

	public ScaleTweenProperty(Vector3 endValue, bool isRelative = false)
	{
		this.endValue = endValue;
		this.isRelative = isRelative;
	}

	internal override void Prepare(object target)
	{
		start = TransformOf(target).localScale;
		end = isRelative ? start + endValue : endValue;
	}

	internal override void Apply(object target, float t, bool atEnd)
	{
		TransformOf(target).localScale = start + (end - start) * t;
	}
}

/// <summary>Tweens a Color field or property found by name on the target (e.g. a sprite's "color").</summary>
public class ColorTweenProperty : AbstractTweenProperty
{
	private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	private string propertyName;
	private Color endValue;
	private bool isRelative;
	private Color start;
	private Color end;

	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false)
	{
		this.propertyName = propertyName;
		this.endValue = endValue;
		this.isRelative = isRelative;
	}

	internal override void Prepare(object target)
	{
		PropertyInfo p = target.GetType().GetProperty(propertyName, Flags);
		start = p != null ? (Color)p.GetValue(target, null) : (Color)target.GetType().GetField(propertyName, Flags).GetValue(target);
		end = isRelative ? new Color(start.r + endValue.r, start.g + endValue.g, start.b + endValue.b, start.a + endValue.a) : endValue;
	}

	internal override void Apply(object target, float t, bool atEnd)
	{
		Color c = start + (end - start) * t;
		PropertyInfo p = target.GetType().GetProperty(propertyName, Flags);
		if (p != null)
		{
			p.SetValue(target, c, null);
		}
		else
		{
			target.GetType().GetField(propertyName, Flags).SetValue(target, c);
		}
	}
}

internal class ShakeTweenProperty : AbstractTweenProperty
{
	private Vector3 magnitude;
	private GoShakeType shakeType;
	private int frameMod;
	private int frame;
	private Vector3 origScale;
	private Quaternion origRotation;

	internal ShakeTweenProperty(Vector3 magnitude, GoShakeType shakeType, int frameMod)
	{
		this.magnitude = magnitude;
		this.shakeType = shakeType;
		this.frameMod = frameMod < 1 ? 1 : frameMod;
	}

	internal override void Prepare(object target)
	{
		Transform tr = TransformOf(target);
		origScale = tr.localScale;
		origRotation = tr.localRotation;
		frame = 0;
	}

	internal override void Apply(object target, float t, bool atEnd)
	{
		Transform tr = TransformOf(target);
		Vector3 offset = Vector3.zero;
		if (!atEnd)
		{
			if (frame++ % frameMod != 0)
			{
				return;
			}
			float fade = 1f - t;
			offset = new Vector3(Random.Range(-magnitude.x, magnitude.x) * fade, Random.Range(-magnitude.y, magnitude.y) * fade, Random.Range(-magnitude.z, magnitude.z) * fade);
		}
		if (shakeType == GoShakeType.Scale)
		{
			tr.localScale = origScale + offset;
		}
		else
		{
			tr.localRotation = Quaternion.Euler(offset) * origRotation;
		}
	}
}
