// Stand-in for GoKit (global namespace): the entry point; tweens run over game time on one hidden runner object.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	internal static List<AbstractGoTween> running = new List<AbstractGoTween>();
	private static GoRunner runner;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		tween.play();
		return tween;
	}

	internal static void Add(AbstractGoTween tween)
	{
		if (runner == null)
		{
			running.Clear();
			GameObject go = new GameObject("GoKit");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<GoRunner>();
		}
		if (!running.Contains(tween))
		{
			running.Add(tween);
		}
	}
}

internal class GoRunner : MonoBehaviour
{
	void Update()
	{
		float dt = Time.deltaTime;
		foreach (AbstractGoTween t in Go.running.ToArray())
		{
			if (!Go.running.Contains(t))
			{
				continue;
			}
			try
			{
				if (t.TargetGone())
				{
					t.destroy();
				}
				else
				{
					t.Tick(dt);
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError("GoKit: " + e);
				t.destroy();
			}
		}
	}
}
