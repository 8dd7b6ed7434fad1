// Stand-in for GoKit (global namespace): a tween of one target's transform or colour properties.
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
	internal object target;
	private GoEaseType easeType;
	private List<AbstractTweenProperty> properties;
	internal float lastTime;
	internal bool preparedInChain;

	/// <summary>Builds the tween without playing it (Go.to plays, a chain drives appended ones).</summary>
	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		easeType = config.easeType;
		iterations = config.iterations;
		loopType = config.loopType;
		properties = new List<AbstractTweenProperty>(config.properties);
	}

	internal override bool TargetGone()
	{
		UnityEngine.Object o = target as UnityEngine.Object;
		return !ReferenceEquals(o, null) && o == null;
	}

	internal override void Prepare()
	{
		foreach (AbstractTweenProperty p in properties)
		{
			p.Prepare(target);
		}
		lastTime = 0f;
	}

	internal override void GoTo(float time)
	{
		float t = duration > 0f ? GoEase.Evaluate(easeType, time / duration) : 1f;
		bool atEnd = time >= duration;
		foreach (AbstractTweenProperty p in properties)
		{
			p.Apply(target, t, atEnd);
		}
		lastTime = time;
	}
}
