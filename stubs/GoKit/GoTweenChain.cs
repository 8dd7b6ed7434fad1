// Stand-in for GoKit (global namespace): a chain playing appended tweens one after another.
using System.Collections.Generic;

public class GoTweenChain : AbstractGoTween
{
	private List<GoTween> items = new List<GoTween>();
	private List<float> starts = new List<float>();
	private float lastTime;

	public GoTweenChain append(GoTween tween)
	{
		tween.pause();
		starts.Add(duration);
		items.Add(tween);
		duration += tween.duration;
		return this;
	}

	internal override bool TargetGone()
	{
		foreach (GoTween t in items)
		{
			if (t.TargetGone())
			{
				return true;
			}
		}
		return false;
	}

	internal override void Prepare()
	{
		lastTime = 0f;
	}

	/// <summary>A tween reads its start values when the chain first reaches it.</summary>
	internal override void GoTo(float time)
	{
		bool forward = time >= lastTime;
		for (int k = 0; k < items.Count; k++)
		{
			int i = forward ? k : items.Count - 1 - k;
			GoTween t = items[i];
			float local = time - starts[i];
			local = local < 0f ? 0f : local > t.duration ? t.duration : local;
			if (!t.preparedInChain)
			{
				if (time <= starts[i] && time < duration)
				{
					continue;
				}
				t.preparedInChain = true;
				t.Prepare();
			}
			if (local != t.lastTime)
			{
				t.GoTo(local);
			}
		}
		lastTime = time;
	}
}
