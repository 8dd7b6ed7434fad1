/*
 * Alternately switches a set of objects and behaviours off and on, flipping once each time more
 * than period seconds of real clock time have passed.
 */
using UnityEngine;
using System;

// Used for performance testing
public class PerfTwiddle : MonoBehaviour
{
	public float period = 3.0f;

	public GameObject[] targetObjects;

	public MonoBehaviour[] targetBehaviours;
	
	void Start()
	{
		lastFrame = DateTime.Now;
		timer = 0f;
		state = true;
	}

	void Update()
	{
		DateTime currFrame = DateTime.Now;
		TimeSpan deltaTime = currFrame.Subtract( lastFrame );
		lastFrame = currFrame;

		double deltaSec = deltaTime.TotalSeconds;
		timer += (float)deltaSec;
		if( timer > period )
		{
			timer = 0f;
			// state starts true in Start, so the first flip deactivates every target and the next
			// one turns them back on.
			state = !state;

			for( int i = 0; i < targetObjects.Length; ++i )
			{
				if( targetObjects[i] )
				{
					targetObjects[i].SetActive( state );
				}
			}

			for( int i = 0; i < targetBehaviours.Length; ++i )
			{
				if( targetBehaviours[i] )
				{
					targetBehaviours[i].enabled = state;
				}
			}
		}
	}

	DateTime lastFrame;
	float timer;

	bool state;
}
