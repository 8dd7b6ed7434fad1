using System;
using UnityEngine;

/// <summary>
/// Counts CurrentTime down from StartCount's total in seconds, telling each frame's time to tick and
/// the end (at 0) to end.
/// </summary>
public class CountDownTimer : MonoBehaviour
{
	public float CurrentTime;
	private Action<float> tick;
	private Action end;
	private bool counting;

	public void StartCount(int totalTime, Action<float> tick, Action end)
	{
		CurrentTime = totalTime;
		this.tick = tick;
		this.end = end;
		counting = true;
	}

	private void Update()
	{
		if(!counting)
		{
			return;
		}
		
		CurrentTime = Mathf.Max(0, CurrentTime - Time.deltaTime);
		if(tick != null)
		{
			tick(CurrentTime);
		}
		
		if(CurrentTime <= 0)
		{
			counting = false;
			if(end != null)
			{
				end();
			}
		}
	}
}
