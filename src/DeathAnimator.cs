/*
 * Plays a death skeleton animation with timed explosions on top. On each enable it clones the
 * explosion template once per configured entry and parks the clones under the XKillzone object.
 * StartDeathAnimation starts the clock. Update then fires each entry whose delay has passed,
 * moving its clone onto the death animation at the entry's offset. Once all entries have fired, it
 * calls OnDeathAnimationComplete 1.2 seconds later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DeathAnimator : MonoBehaviour
{
	[SerializeField]
	private List<AnimParams> explosionParameters;
	private List<AnimParams> pendingExplosions;
	[SerializeField]
	private SkeletonAnimation deathAnim;
	[SerializeField]
	private SkeletonAnimation deathExplosionAnim;
	public Action OnDeathAnimationComplete;

	private bool deathStarted = false;
	private float elapsedAnimTime = 0;
	private GameObject leftSide;

	void Awake()
	{
		if(!leftSide)
		{
			// Found by name once; OnEnable parents every clone to it, so this object has to exist
			// in the scene.
			leftSide = GameObject.Find("XKillzone");
		}
	}

	void OnEnable()
	{
		deathExplosionAnim.gameObject.SetActive(false);
		deathAnim.gameObject.SetActive(false);

		//copy the explosions that we need to locally.
		foreach(AnimParams animParams in explosionParameters)
		{
			// The entries belong to the serialized list, so each enable overwrites their
			// ExplosionAnim with a new clone.
			animParams.ExplosionAnim = Instantiate(deathExplosionAnim.gameObject) as GameObject;
			animParams.ExplosionAnim.transform.parent = leftSide.transform;
			animParams.ExplosionAnim.SetActive(false);
		}
		pendingExplosions = new List<AnimParams>(explosionParameters);
	}
	
	void TriggerDeathAnimComplete()
	{
		if (OnDeathAnimationComplete != null)
		{
			OnDeathAnimationComplete();
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if ( deathStarted )
		{
			elapsedAnimTime += Time.deltaTime;
			// Entries are removed from this enable's copy as they fire, so an empty copy means every
			// explosion has gone off.
			if ( pendingExplosions.Count <= 0 )
			{
				deathStarted = false;
				//allow time for seeing explosions
				Invoke("TriggerDeathAnimComplete", 1.2f);

			}
			else
			{
				bool removedParams = false;
				foreach( AnimParams animParams in pendingExplosions )
				{
					// The test is strict, so an entry with delay 0 fires on the first Update after
					// start, once elapsed time is above zero.
					if ( animParams.delay < elapsedAnimTime)
					{
						//trigger explosion animation
						removedParams = true;
						animParams.ExplosionAnim.SetActive(true);
						animParams.ExplosionAnim.transform.parent = deathAnim.transform;
						animParams.ExplosionAnim.transform.localPosition = new Vector3((float)animParams.xOffset, (float)animParams.yOffset,0);
						SkeletonAnimation anim = animParams.ExplosionAnim.GetComponent<SkeletonAnimation>();
						if(anim != null)
						{
							anim.PlayAnimation(animParams.animationName);
						}
					}

				}
				//get rid of them now.
				if (removedParams)
				{
					// Uses the same test as the loop, so only the entries just fired are dropped;
					// removing them inside the foreach would break the enumeration.
					pendingExplosions.RemoveAll((AnimParams ep) => { return ep.delay < elapsedAnimTime; });
				}
			}
		}
	}

	public void StartDeathAnimation()
	{
		deathAnim.gameObject.SetActive(true);
		deathStarted = true;
		elapsedAnimTime = 0;
		deathAnim.PlayAnimation("Death",false,true);
		deathAnim.state.Complete += OnDeathAnimComplete;
	}

	void OnDeathAnimComplete (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// The handler unsubscribes itself, so handlers do not pile up across repeated starts.
		deathAnim.state.Complete -= OnDeathAnimComplete;
	}

	[Serializable]
	private class AnimParams
	{
		public GameObject ExplosionAnim { get; set; }
		public float delay;
		public int xOffset;
		public int yOffset;
		public string animationName;
	}
}
