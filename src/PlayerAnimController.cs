/*
 * Drives the player's Spine visuals by pooling pickup particles, toggling powerup overlays,
 * playing death, blink and warp effects, and scaling animation speed when level speed changes.
 * Awake builds ten particle systems per pickup entry and subscribes to the speed event on lsl.
 * Init, run as a coroutine, turns the overlays on for one frame, off for another, and then enables
 * the player skeleton. Pickup calls reuse each pool in round-robin order through
 * lastParticleIndex. Death, blink and portal effects run as coroutines that change skeleton alpha,
 * parent or active state and put them back when they end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerAnimController : MonoBehaviour
{
	// Public types
	public enum PickupParticleType
	{
		Particle_Coin = 0,
		Particle_BigCoin,
		Particle_BossCoin
	}

	/// <summary>
	/// One pool per pickup type; Awake replaces particleList, and lastParticleIndex is the next
	/// slot to reuse, wrapping back to 0 at the list count.
	/// </summary>
	[System.Serializable]
	public class PickupParticleInfo
	{
        public PickupParticleType type;
        [SerializeField]
        public GameObject prefab;
        [SerializeField]
        public int lastParticleIndex;
        [SerializeField]
        public List<ParticleSystem> particleList;
	}
	
	// Constants
	private const float VISIBLE = 1.0f;
	private const float INVISIBLE = 0.0f;
	/// <summary>
	/// Both death constants hold the same name, so burn and fall deaths play the same Spine clip.
	/// </summary>
	private const string BURN_DEATH = "Death";
	private const string FALL_DEATH = "Death";
	
	// Inspector vars
	[SerializeField] string coinCollectAnimation;
	
	[SerializeField] private LevelSpeedLimits lsl = null;
    [SerializeField] private SkeletonAnimation spineAnim = null;
    [SerializeField] private SkeletonAnimation vehicleAnim = null;
    [SerializeField] private SkeletonAnimation shieldAnim = null;
    [SerializeField] private SkeletonAnimation feverAnim = null;
    [SerializeField] private SkeletonAnimation magnetAnim = null;
    [SerializeField] private SkeletonAnimation quickstartAnim = null;
    [SerializeField] private SkeletonAnimation superTornadoAnim = null;
    [SerializeField] private SkeletonAnimation invincibleAnim = null;
    [SerializeField] private SkeletonAnimation warpAnim = null;
	[SerializeField] private SkeletonAnimation warpPortal = null;
    [SerializeField] private List<PickupParticleInfo> pickupParticles;
	
	// Private variables
	private PlayerComponent player;
	private string nextAnim = null;

	// Unity Messages
	void Awake()
	{
		player = GetComponent<PlayerComponent>();

		// create pickup particle prefab
		for (int i = 0; i < pickupParticles.Count; ++i)
		{
			// The pool size is fixed at ten per type; a null instantiate result is skipped, which
			// leaves that pool with fewer entries.
			pickupParticles[i].particleList = new List<ParticleSystem>();
			for (int j = 0; j < 10; j++)
			{
				// instantiate
				GameObject obj = Instantiate(pickupParticles[i].prefab) as GameObject;
				if (obj != null)
				{
					ParticleSystem ps = obj.GetComponent<ParticleSystem>();

					// begin to play
					ps.Play();

					// save to particle list.
					pickupParticles[i].particleList.Add(ps);

					// set parent object
					obj.transform.parent = gameObject.transform.parent;
				}
			}
		}

		if (lsl)
		{
			lsl.OnSpeedEventChanged += RegulateAnimationSpeed;
		}
	}

	public IEnumerator Init()
	{
		feverAnim.gameObject.SetActive(true);
        invincibleAnim.gameObject.SetActive(true);
        quickstartAnim.gameObject.SetActive(true);
		shieldAnim.gameObject.SetActive(true);
		magnetAnim.gameObject.SetActive(true);

		// Each yield waits one frame, so the overlays are active for exactly one frame before they
		// are turned off.
		yield return null;
	
		feverAnim.gameObject.SetActive(false);
		invincibleAnim.gameObject.SetActive(false);
		quickstartAnim.gameObject.SetActive(false);
		shieldAnim.gameObject.SetActive(false);
		magnetAnim.gameObject.SetActive(false);
		
		yield return null;
		
	    spineAnim.gameObject.SetActive(true);
	}

    public void AnimPickUpCoinAt(Vector3 position, Collidable.QuickTag quickTag, CoinEffect ce)
    {
        if (quickTag == Collidable.QuickTag.Coin)
        {
            // A score of 5 or more picks the big coin effect: 5 gives BigCoin and 4 gives Coin.
            // Tags other than Coin and BossCoin play nothing.
            if (ce.scoreValue >= 5)
                AnimPickUpAt(position, PickupParticleType.Particle_BigCoin);
            else
                AnimPickUpAt(position, PickupParticleType.Particle_Coin);
        }
        else if (quickTag == Collidable.QuickTag.BossCoin)
        {
            AnimPickUpAt(position, PickupParticleType.Particle_BossCoin);
        }
    }

	public void AnimPickUpAt(Vector3 position, PickupParticleType type)
	{
		for (int i = 0; i < pickupParticles.Count; ++i)
		{
			if (type == pickupParticles[i].type)
			{
                // Only z is overridden, to one unit below the player's z; the caller's x and y are
                // kept.
                position.z = transform.position.z - 1.0f;
				(pickupParticles[i].particleList[pickupParticles[i].lastParticleIndex]).transform.position = position;
				pickupParticles[i].particleList[pickupParticles[i].lastParticleIndex].Play();
				// With ten pooled systems the index runs 0 to 9 and then wraps, so the eleventh
				// pickup restarts the first system. The break means only the first entry with a
				// matching type is used.
				++pickupParticles[i].lastParticleIndex;

                // reset index.
                if (pickupParticles[i].lastParticleIndex >= pickupParticles[i].particleList.Count)
                    pickupParticles[i].lastParticleIndex = 0;

                break;
			}
		}
	}

    /// <summary>
    /// Speed event handler that copies the animation speed to the player, vehicle and invincible
    /// skeletons and skips any that are null; the other overlays keep their own timeScale.
    /// </summary>
    private void RegulateAnimationSpeed(float animationSpeed, float newLevelSpeed)
    {
        if (spineAnim)
            spineAnim.timeScale = animationSpeed;
        if (vehicleAnim)
            vehicleAnim.timeScale = animationSpeed;
        if (invincibleAnim)
            invincibleAnim.timeScale = animationSpeed;
    }

    /// <summary>
    /// The new vehicle gets no timeScale here; it follows level speed only from the next speed
    /// event.
    /// </summary>
    public void SetVehicleAnim(SkeletonAnimation newAnim)
    {
        vehicleAnim = newAnim;
    }

    // Spine animations
    public void StartBurnDeath()
    {
        StartCoroutine(BurningDeathAnim());
    }

    public void StartFallDeath()
    {
        StartCoroutine(FallingDeathAnim());
    }

    private IEnumerator VehicleDeath()
    {
        if (vehicleAnim)
        {
            float alpha = 1.0f;
            // Alpha drops by 0.025 each frame, so a full fade from 1 takes about 40 frames. On the
            // last step the vehicle is deactivated and alpha is reset to 1, so it is opaque when
            // shown again.
            while (alpha > 0.0f)
            {
                vehicleAnim.skeleton.A = alpha;

                alpha -= 0.025f;
                if (alpha <= 0.0f)
                {
                    vehicleAnim.gameObject.SetActive(false);
                    vehicleAnim.skeleton.A = 1.0f;
                }
                yield return null;
            }
        }
    }

    private IEnumerator BurningDeathAnim()
    {
        spineAnim.Reset();
        spineAnim.PlayAnimation(BURN_DEATH, false);
        
        // After the fade the clip is checked once; the player skeleton is hidden only if the death
        // clip has finished by then, and this path does not wait for it.
        yield return StartCoroutine(VehicleDeath());

        if (spineAnim.state.IsComplete())
        {
            spineAnim.gameObject.SetActive(false);
        }

        yield return null;
    }

    private void OnBurningDeathComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
    }

    private IEnumerator FallingDeathAnim()
    {
        spineAnim.Reset();
		// With a vehicle, it is hidden at once; VehicleDeath then only changes the alpha of the
		// inactive skeleton.
		if (vehicleAnim)
		{
			spineAnim.PlayAnimation(FALL_DEATH, false);
            vehicleAnim.gameObject.SetActive(false);
		}
		else
		{
			spineAnim.PlayAnimation(FALL_DEATH, false);
		}

		yield return StartCoroutine(VehicleDeath());

		spineAnim.loop = false;

        // Polls once per frame until the non-looping clip ends, and only then hides the player
        // skeleton.
        while (!spineAnim.state.IsComplete())
        {
            yield return null;
        }

        if (spineAnim.state.IsComplete())
        {
            spineAnim.gameObject.SetActive(false);
        }

        yield return null;
    }

	// Recovery Mode
	private void SetAlpha(SkeletonAnimation anim, float alpha, bool blink, float duration = 0.0f)
	{
		// The blink works on the SkeletonComponent of the given object; if it or its skeleton is
		// missing, a warning is logged and nothing changes.
		SkeletonComponent skeletonComp = anim.gameObject.GetComponent<SkeletonComponent>();
		if (skeletonComp != null && skeletonComp.skeleton != null)
		{
			StartCoroutine(BlinkingMode(skeletonComp, alpha, blink, duration));
		}
		else
		{
			Log.Warning("No Skeleton for " + anim.name, anim);
		}
	}

	/// <summary>
	/// PingPong at frequency 10 covers 0 to 1 and back every 0.2 seconds, so alpha switches between
	/// 0 and 1 every 0.1 seconds. The loop runs while duration is still 0 or more, so a duration of
	/// 0 gives one frame.
	/// </summary>
	private IEnumerator BlinkingMode(SkeletonComponent anim, float alpha, bool toggle, float duration)
	{
		float frequency = 10.0f;

		while(duration >= 0.0f)
		{
			duration -= Time.deltaTime;
					
			float f = Mathf.PingPong(Time.time * frequency, 1);
			if (f < 0.5f)
			{
				anim.skeleton.A = 0;
			}
			else
			{
				anim.skeleton.A = 1;
			}

			yield return null;
		}

		// Visual bug fix: after blinking ends,
		// If alpha is 0, blinking will finish and it will remain 0.
		anim.skeleton.A = 1.0f;

		yield return null;
	}

	public void StartRecoveryMode(float time)
	{
		SetAlpha(spineAnim, 0.5f, true, time);
	}

	public void EndRecoveryMode()
	{
		// This starts a separate one-frame coroutine and does not stop a blink already started by
		// StartRecoveryMode.
		SetAlpha(spineAnim, 1.0f, false, 0.0f); // set alpha as 1.0f.
	}
	
	// Powerups
	public void ShowShield()
	{
		shieldAnim.gameObject.SetActive(true);
        shieldAnim.enabled = true;
        shieldAnim.PlayAnimation("Loop");
	}

	public void HideShield()
	{
		shieldAnim.gameObject.SetActive(false);
        shieldAnim.enabled = false;
	}

	public void ShowMagnet()
	{
		magnetAnim.gameObject.SetActive(true);
        magnetAnim.enabled = true;
        magnetAnim.PlayAnimation("Loop");
	}

	public void HideMagnet()
	{
		magnetAnim.gameObject.SetActive(false);
        magnetAnim.enabled = false;
	}

	// Fever time
	public void StartFeverAnim()
	{
        feverAnim.gameObject.SetActive(true);
        feverAnim.enabled = true;
		feverAnim.PlayAnimation("Start", false);
	}

	public void EndFeverAnim()
	{
        feverAnim.gameObject.SetActive(true);
        feverAnim.enabled = true;
		feverAnim.PlayAnimation("End", false);
        // Cancelling first means repeated calls leave a single pending hide, one second after the
        // latest call.
        CancelInvoke("HideFeverAnim");
        Invoke("HideFeverAnim", 1); // wait for end effect.
	}

    public void HideFeverAnim()
    {
        feverAnim.gameObject.SetActive(false);
    }

	public void HidePlayerSpine()
	{
		spineAnim.gameObject.SetActive(false);
		if (vehicleAnim)
			vehicleAnim.gameObject.SetActive(false);
	}

	public void ShowPlayerSpine()
	{
        // In the quick start state the player skeleton stays hidden while the vehicle is still
        // shown.
        if (!player.InQuickStartState())
            spineAnim.gameObject.SetActive(true);
		if (vehicleAnim)
        {
            vehicleAnim.gameObject.SetActive(true);
        }
	}

    public void StartWarpAnim(float distance)
    {
        warpPortal.gameObject.SetActive(true);

        // start animation
        StartCoroutine(WarpAnimation(distance));
    }

    private IEnumerator WarpAnimation(float distance)
    {
        // activate portal
        StartCoroutine(ActivatePortal());

        yield return null;
    }

	private IEnumerator ActivatePortal()
	{
		// store original parent and pos value.
		Transform origParent = warpPortal.gameObject.transform.parent;
		Vector3 origPos = warpPortal.transform.localPosition;
        // y is zeroed, so when the portal gets its original parent back it sits at local y 0,
        // whatever its height was before.
        origPos.y = 0.0f;

        // change parent to groundLayer.
        warpPortal.gameObject.transform.parent = lsl.GetComponent<LevelGenerator>().groundLayer;

        // start animation
        warpPortal.PlayAnimation("2PortalStart", false, true);

        // wait animation
        while (!warpPortal.state.IsComplete())
            yield return null;

        // loop animation and wait
        warpPortal.PlayAnimation("2PortalLoop", true, true);
        
        // set origin parent back.
        warpPortal.gameObject.transform.parent = origParent;
        // The loop clip is set, and the portal is put back and deactivated in the same frame.
        warpPortal.gameObject.transform.localPosition = origPos;
        warpPortal.gameObject.SetActive(false);
        
		yield return null;
	}
}
