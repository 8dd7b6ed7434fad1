/*
 * Each time it is enabled, plays the particle animation after startDelay seconds and hides the
 * particle object 4 seconds after enabling.
 */
using UnityEngine;

public class StarObtainedEffect : MonoBehaviour
{
	[SerializeField]
	private SkeletonAnimation particles;

	[SerializeField]
	private float startDelay = 1f;

	private void OnEnable()
	{
		Invoke("DelayedEnable", startDelay);
		Invoke("Disable", 4f);
	}

	private void DelayedEnable()
	{
		particles.PlayAnimation("CoinCollect1a", false, true);
	}

	private void Disable()
	{
		particles.gameObject.SetActive(false);
	}
}
