using UnityEngine;
using System;

/// <summary>
/// The level's speed by distance run: from each limit (metres) on, the level moves at that limit's
/// speed (pixels per second). Passing a limit tells the listeners the new animation speed (this
/// speed over the first one) and the new level speed.
/// </summary>
public class LevelSpeedLimits : MonoBehaviour
{
	public event Action<float, float> OnSpeedEventChanged;

	[SerializeField]
	private float[] limits = { 0f, 250f, 500f, 1000f };
	[SerializeField]
	private float[] speeds = { 400f, 480f, 560f, 640f };
	private int step;

	public float LevelSpeed
	{
		get { return speeds[step]; }
	}

	void Start()
	{
		StatHandler.SubscribeToChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDistance), OnDistanceChanged);
	}

	void OnDestroy()
	{
		StatHandler.UnsubscribeFromChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDistance), OnDistanceChanged);
	}

	private void OnDistanceChanged(StatHandler.StatInfo distance)
	{
		int newStep = step;
		while (newStep + 1 < limits.Length && distance.Value >= limits[newStep + 1])
		{
			newStep++;
		}
		if (newStep != step)
		{
			step = newStep;
			if (OnSpeedEventChanged != null)
			{
				OnSpeedEventChanged(speeds[step] / speeds[0], speeds[step]);
			}
		}
	}
}
