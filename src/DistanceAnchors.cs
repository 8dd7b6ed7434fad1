/*
 * Measures the horizontal distance between two anchor transforms once in Start and returns it;
 * without both anchors the distance stays 0.
 */
using UnityEngine;

public class DistanceAnchors : MonoBehaviour
{
	public Transform start;
	public Transform end;
	float distanceBetween;
	
	void Start()
	{
		if( start && end )
		{
			distanceBetween = Mathf.Abs( end.position.x - start.position.x );
		}
	}

	public float GetTotalDistance()
	{
		return( distanceBetween );
	}
}
