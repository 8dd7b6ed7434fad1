/*
 * Drives one pet that follows the player. InitPet links it to a sibling PetLogicController. Each
 * change in ability points then becomes a glow size and is saved to the profile, and ability-ready
 * notices are passed on to this component's own AbilityReady listeners. Awake builds scale tweens
 * at a default size. The first Update after the faction is known resizes the inflated child by
 * rarity and rebuilds those tweens. Gem pickups go through GemCollection, and FireProjectile sends
 * a pooled projectile after the boss set by SetBossRef. Player death, boss death and continue
 * events stop or restart the pet's flight speed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetComponent : MonoBehaviour
{
	private const float SIZE_C = 0.75f;
	private const float SIZE_R = 0.75f;
	private const float SIZE_SR = 0.8f;
	/// <summary>
	/// Scale for each rarity. Z stays 1, so only the 2D footprint changes, and the bulge size set
	/// in Update is 1.1 times this.
	/// </summary>
	Vector3 SIZE_COMMON = new Vector3(SIZE_C, SIZE_C, 1.0f);
	Vector3 SIZE_RARE = new Vector3(SIZE_R, SIZE_R, 1.0f);
	Vector3 SIZE_SUPERRARE = new Vector3(SIZE_SR, SIZE_SR, 1.0f);
	/// <summary>
	/// Both speeds are units per second and are multiplied by Time.deltaTime each frame.
	/// </summary>
	private const float BULLET_SPEED = 1500.0f;
	private const float PET_FLY_SPEED = 750.0f;


	/// <summary>
	/// Loaded in InitGlowSettings. glowStartFromMaxAP is how many points below the maximum the glow
	/// starts to grow.
	/// </summary>
	private float minGlowSize;
	private float maxGlowSize;
	private int glowStartFromMaxAP;
	private PlayerPetController playerPetController;
	[SerializeField] private Boss boss;
	private PetAttributes petAtb;
	private PetLogicController petLogic;
	/// <summary>
	/// Fetched on first use, so callers such as InitPet find the sibling controller without relying
	/// on Awake order.
	/// </summary>
	private PetLogicController PetLogic
	{
		get
		{
			if (petLogic == null)
				petLogic = GetComponent<PetLogicController>();
			return petLogic;
		}
	}
	private GameObject petTarget;
	private PlayerComponent player;

	public string PetId { get; private set; }

	[SerializeField]
	private GameObject tweener;
	[SerializeField]
	private float duration;
	[SerializeField]
	private Vector3 maxSize;
	[SerializeField]
	private Vector3 normalSize;
	private GoTweenConfig smallToBig;
	private GoTweenConfig bigToSmall;
	[SerializeField]
	private GoEaseType easeType = GoEaseType.QuintOut;

	[SerializeField]
	private Color factionColor;
	/// <summary>
	/// Holds the resolved rarity. While it is empty, Update still has to apply rarity sizing.
	/// </summary>
	[SerializeField]
	private string tempString;
	[SerializeField]
	private BonusCoinUI bonusText;

	/// <summary>
	/// Only CollectionProjectile reads this. HaltMovement sets it to 0 and ResumeMovement restores
	/// it.
	/// </summary>
	private float flyingSpeed = PET_FLY_SPEED;

	/// <summary>
	/// Cleared once a projectile's pre-damage drops the boss's pre-hit health to zero or below.
	/// After that, gem pickups halt movement instead of checking the ability queue.
	/// </summary>
	public bool allowAbilities = true;

	private string statNameToTrack;

	public Action<PetComponent> AbilityReady;

	public void InitPet(PlayerPetController ppc, string petId)
	{
		// Must run before PetLogic.InitPet, which can raise APAcquired at once, and
		// HandleAPAcquired reads these glow values.
		InitGlowSettings();

		playerPetController = ppc;
		PetId = petId;
		
		// Removing the handlers before adding them keeps repeated InitPet calls from doubling the
		// subscriptions.
		PetLogic.AbilityReady -= HandleAbilityReady;
		PetLogic.APAcquired -= HandleAPAcquired;
		PetLogic.AbilityReady += HandleAbilityReady;
		PetLogic.APAcquired += HandleAPAcquired;
		PetLogic.InitPet(PetId);
	}

	/// <summary>
	/// Scans every ConstantDataModel record and ignores other keys. A missing key leaves its field
	/// at 0, and a value that isn't a number makes Parse throw.
	/// </summary>
	private void InitGlowSettings()
	{
		var glowStartFromMaxAPData = new List<ConstantDataModel>();
		Singleton<DMAccessManager>.instance.GetAll(out glowStartFromMaxAPData);
		foreach (var data in glowStartFromMaxAPData)
		{
			if (data.key == "glow_start_from_max_ap")
			{
				glowStartFromMaxAP = int.Parse(data.value);
			}
			else if (data.key == "min_glow_size")
			{
				minGlowSize = float.Parse(data.value);
			}
			else if (data.key == "max_glow_size")
			{
				maxGlowSize = float.Parse(data.value);
			}
		}
	}

	/// <summary>
	/// Glow grows linearly from min to max over the last glowStartFromMaxAP points before apMax.
	/// Example: min 1, max 2, threshold 4, apMax 10, ap 8 gives startOfGlowAP 2, increment 0.25 and
	/// glow 1 + 2 × 0.25 = 1.5. At ap 5 the gap 5 exceeds 4, so glow stays at the minimum.
	/// </summary>
	private void HandleAPAcquired(int ap, int apMax)
	{
		var normalGlow = minGlowSize;
		// The clamped value is stored back into the field, so it carries into later calls.
		glowStartFromMaxAP = Math.Min(glowStartFromMaxAP, apMax);
		var startOfGlowAP = apMax - ap;
		if (startOfGlowAP <= glowStartFromMaxAP && startOfGlowAP >= 0)
		{
			var minMaxDiff = maxGlowSize - minGlowSize;
			var increment = minMaxDiff / glowStartFromMaxAP;
			normalGlow = minGlowSize + (glowStartFromMaxAP - startOfGlowAP) * increment;
			normalGlow = Math.Min(maxGlowSize, normalGlow);
		}
		// When AP is past the maximum, startOfGlowAP is negative and the glow is left unchanged.
		if (ap <= apMax)
		{
			petAtb.UpdateGlow(normalGlow);
		}
		
		// AP is saved on every call, including past the maximum.
		Singleton<UserProfileManager>.instance.UserProfile.UpdatePetAP(PetId, ap);
	}

	private void HandleAbilityReady()
	{
		if (AbilityReady != null)
		{
			AbilityReady(this);
		}
	}

	public void TriggerAbility()
	{
		PetLogic.TriggerAbility();
	}

	public void AbilityDone() 
	{
		PetLogic.AbilityDone();
	}

	/// <summary>
	/// Requires an object tagged Player. The tweens built here use the inspector's maxSize and a
	/// unit normal size until Update replaces them.
	/// </summary>
	void Awake()
	{
		petAtb = GetComponent<PetAttributes>();
		tweener = gameObject;
		normalSize = Vector3.one;
		smallToBig = new GoTweenConfig()
			.setEaseType(easeType)
				.addTweenProperty(new ScaleTweenProperty(maxSize));
		bigToSmall = new GoTweenConfig()
			.setEaseType(easeType)
				.addTweenProperty(new ScaleTweenProperty(normalSize));
		petTarget = GameObject.FindGameObjectWithTag("Player");
		player = petTarget.GetComponent<PlayerComponent>();
		if (player)
		{
			// PlayerDiedEvent is static, so it keeps this handler until OnDestroy removes it.
			PlayerComponent.PlayerDiedEvent += HaltMovement;
			player.ContinuedEvent += ResumeMovement;
		}
	}

	void Update()
	{
		// Runs once, after PetAttributes reports a faction. tempString is set even for an unknown
		// rarity, so sizing is not retried and tweener stays the root object.
		if (string.IsNullOrEmpty(tempString) && petAtb.GetFaction() != null)
		{
			tempString = petAtb.GetPetRarity();
			switch (tempString)
			{
				case "Common":
					GetComponentInChildren<PrefabInflator>().transform.localScale = SIZE_COMMON;
					tweener = GetComponentInChildren<PrefabInflator>().gameObject;
					normalSize = SIZE_COMMON;
					maxSize = new Vector3(normalSize.x * 1.1f, normalSize.y * 1.1f, 1);
					break;
				case "Rare":
					GetComponentInChildren<PrefabInflator>().transform.localScale = SIZE_RARE;
					tweener = GetComponentInChildren<PrefabInflator>().gameObject;
					normalSize = SIZE_RARE;
					maxSize = new Vector3(normalSize.x * 1.1f, normalSize.y * 1.1f, 1);
					break;
				case "SuperRare":
					GetComponentInChildren<PrefabInflator>().transform.localScale = SIZE_SUPERRARE;
					tweener = GetComponentInChildren<PrefabInflator>().gameObject;
					normalSize = SIZE_SUPERRARE;
					maxSize = new Vector3(normalSize.x * 1.1f, normalSize.y * 1.1f, 1);                    
					break;
			}
			factionColor = petAtb.factionColor;
			// Rebuilt because each ScaleTweenProperty captured the sizes that were current when it
			// was created.
			smallToBig = new GoTweenConfig()
				.setEaseType(easeType)
					.addTweenProperty(new ScaleTweenProperty(maxSize));
			bigToSmall = new GoTweenConfig()                
				.setEaseType(easeType)
					.addTweenProperty(new ScaleTweenProperty(normalSize));
			bonusText = GetComponentInChildren<BonusCoinUI>();

		}
	}

	private void OnDestroy()
	{
		if (player)
		{
			PlayerComponent.PlayerDiedEvent -= HaltMovement;
			player.ContinuedEvent -= ResumeMovement;
		}
		if (boss)
		{
			boss.BossDeathEvent -= HaltMovement;
		}
	}

	/// <summary>
	/// FireProjectile does nothing until a boss is set. After this call, boss death also halts the
	/// pet's flight.
	/// </summary>
	public void SetBossRef(Boss bossRef)
	{
		boss = bossRef;
		if (boss)
		{
			boss.BossDeathEvent += HaltMovement;
		}
	}

	/// <summary>
	/// Hand-built JSON with PetId written unquoted. Example: PetId "12", AP 3, one trigger gives
	/// {"creature_id":12,"ap":3,"triggered":1,"selected": true}.
	/// </summary>
	public string ToJSON()
	{

		var JSONFormat = "{";

		JSONFormat += "\"creature_id\":" + PetId + ",";
		JSONFormat += "\"ap\":" + PetLogic.AP + ",";
		JSONFormat += "\"triggered\":" + PetLogic.AbilityTriggeredCount + ",";
		JSONFormat += "\"selected\": true";       
		JSONFormat += "}";

		return JSONFormat;
	}

	public void FireProjectile(int damageAmount)
	{
		if (boss)
		{
			StartCoroutine(ProjectileTracking(boss, damageAmount));
		}
	}

	/// <summary>
	/// Takes a pooled projectile, scales it by rarity (1, 1.5 or 2), places it at the pet, sets its
	/// damage and loops its animation. It then moves the projectile each frame until it overlaps
	/// the boss. On a hit, nulling the local reference ends the loop, and PlayExplosion returns the
	/// object to the pool.
	/// </summary>
	IEnumerator ProjectileTracking(Boss target, int damage)
	{
		GameObject newPetProjectile = ObjectPool.instance.GetItem("petProjectile", true);
		switch (petAtb.GetPetRarity())
		{
			case "Common":
				newPetProjectile.transform.localScale = Vector3.one;
				break;
			case "Rare":
				newPetProjectile.transform.localScale = Vector3.one * 1.5f;
				break;
			case "SuperRare":
				newPetProjectile.transform.localScale = Vector3.one * 2.0f;
				break;
		}

		newPetProjectile.transform.position = transform.position;

		if (newPetProjectile)
		{
			newPetProjectile.GetComponent<ProjectileEffect>().damage = damage;

			SkeletonAnimation projSkel = newPetProjectile.GetComponentInChildren<SkeletonAnimation>();
			projSkel.PlayAnimation(petAtb.projectileAnimationName, true);
		}

		if (target)
		{
			// Damage is recorded ahead of the hit, so GetPreHitHealth already counts projectiles
			// still in flight.
			target.PreDamageBoss(damage);
		}


		if (target.GetPreHitHealth() <= 0)
		{
			allowAbilities = false;
		}

		while (newPetProjectile)
		{            
			if (target)
			{
				Vector3 facingVec = target.transform.position - newPetProjectile.transform.position;
				newPetProjectile.transform.Translate(facingVec.normalized * BULLET_SPEED * Time.deltaTime);
			}
			// Movement follows the target parameter, but hits are tested against the boss field.
			// With no boss set, the projectile drifts along Vector3.one.
			if (boss)
			{
				if (CheckHitTarget(newPetProjectile, boss.gameObject))
				{
					//damage the boss                  
					boss.DealDamage(newPetProjectile.GetComponent<ProjectileEffect>().damage, petAtb.GetDamageSourceNumber(), petAtb.GetPetColorAsString(), petAtb.GetPetRarity());
					//play the explosion on the bullet
					 StartCoroutine(PlayExplosion(newPetProjectile));
					
					newPetProjectile = null;                    
				}
			}
			else
			{
				newPetProjectile.transform.Translate(Vector3.one * BULLET_SPEED * Time.deltaTime);
			}
			yield return null;
		}

		yield return null;
	}

	/// <summary>
	/// Rect overlap test. Both objects need a Collidable.
	/// </summary>
	private bool CheckHitTarget(GameObject projectile, GameObject target)
	{
		if (Mathfx.IntersectRect(projectile.GetComponent<Collidable>().GetColliderRect(), target.GetComponent<Collidable>().GetColliderRect()))
		{
			return true;
		}

		return false;
	}

	IEnumerator PlayExplosion(GameObject projectile)
	{
		var myAnimation = projectile.GetComponentInChildren<SkeletonAnimation>();
		myAnimation.PlayAnimation(petAtb.impactAnimationName, false);

		// state is null until the Spine animation is set up, so the loop also waits for that
		// before checking completion.
		while (myAnimation.state == null || !myAnimation.state.IsComplete())
			yield return null;

		RepoolProjectile(projectile);
		yield return null;
	}

	private void RepoolProjectile(GameObject projectile)
	{
		ObjectPool.instance.PoolItem(projectile);
	}

	public PetLogicController.Ability GetAbility() 
	{
		return PetLogic.PetAbility;
	}

	public float GetAbilityValue() 
	{
		return PetLogic.AbilityValue;
	}

	/// <summary>
	/// Moves the pet itself, not a projectile, turning its right axis toward the target until the
	/// rects overlap. At flyingSpeed 0 it holds still and keeps waiting, then resets the glow to
	/// minimum and clears the rotation.
	/// </summary>
	public IEnumerator CollectionProjectile(GameObject target)
	{
		while (!CheckHitTarget(gameObject, target))
		{
			Vector3 facingVec = target.transform.position - transform.position;
			transform.right = target.transform.position - transform.position;
			transform.Translate(facingVec.normalized * flyingSpeed * Time.deltaTime);
			yield return null;
		}

		petAtb.UpdateGlow(minGlowSize);
		transform.rotation = Quaternion.Euler(Vector3.zero);
		yield return null;
	}

	private void HaltMovement()
	{
		flyingSpeed = 0;
	}

	private void ResumeMovement()
	{
		flyingSpeed = PET_FLY_SPEED;
	}

	public void GemCollection(int value, GameObject target)
	{
		// The point is added before the queue check, so the new point counts toward reaching the
		// maximum.
		PetLogic.AddAP();
		petTarget = target;
		if (allowAbilities)
		{
			PetLogic.CheckAPAndDetermineQueue();
		}
		else
		{
			HaltMovement();
		}

		// The multiplier is rounded before multiplying. With value 10 and multiplier 1.4, the
		// result is 10 × 1 = 10, and the shown text is its only use here.
		value *= Mathf.RoundToInt(petAtb.GetFlyingStarBonusMultiplier());

		StartCoroutine(BulgeAnimTweens());
		bonusText.transform.localPosition = Vector3.zero;
		bonusText.SetStatName(petAtb.GetStatNameToTrack());
		bonusText.SetText("+" + value, factionColor);
	}

	/// <summary>
	/// Grows and then shrinks the tweener. Each phase waits about duration seconds by counting down
	/// deltaTime rather than waiting on the tween itself.
	/// </summary>
	IEnumerator BulgeAnimTweens()
	{
		var time = duration;
		Go.to(tweener.transform, duration, smallToBig);
		while (time >= 0)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		time = duration;
		Go.to(tweener.transform, duration, bigToSmall);
		while (time >= 0)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		yield return null;
	}
}
