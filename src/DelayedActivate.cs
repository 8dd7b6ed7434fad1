/*
 * Each time the object is enabled, plays one named skeleton animation after a set delay, looping
 * if shouldLoop is set; it falls back to a SkeletonAnimation on the same object when none is
 * assigned.
 */
using UnityEngine;

public class DelayedActivate : MonoBehaviour {
	
	[SerializeField]private SkeletonAnimation skel;
	[SerializeField]private float activationDelay;
	[SerializeField]private string delayedAnimation;
	[SerializeField]private bool shouldLoop;

	void Start()
	{
		if(skel == null)
		{
			skel = GetComponent<SkeletonAnimation>();
		}
	}

	void OnEnable()
	{
		Invoke ("PlayDelayedAnim", activationDelay);
	}

	void PlayDelayedAnim()
	{
		if(skel)
		{
			skel.PlayAnimation(delayedAnimation, shouldLoop, true);
		}
	}
}
