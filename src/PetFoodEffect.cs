/*
 * A pet-food coin. StartEffect picks its faction sprite and coin value and hands movement to
 * PetFoodMagnet. When the player collects it, DoEffect starts a coroutine that records stats,
 * glows matching pets, fires their projectiles, feeds them, plays a sound and returns the object
 * to the pool. The coroutine yields once after each step, so the work is spread over several
 * frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetFoodEffect : CollisionEffect
{
	private PetFoodMagnet petFoodMagnet;
	private string coinType;
	private int coinValue;
	public int bronzeValue;
	public int silverValue;
	public int goldValue;
	[SerializeField]
	private CreatureFaction faction;
	private tk2dSprite spriteContainer;
	/// <summary>
	/// Parsed from the target's name in StartEffect. A pooled coin started without a target keeps
	/// its previous value.
	/// </summary>
	private int targetID;

	public override void DoEffect(PlayerComponent player)
	{
		StartCoroutine(PetFoodCollected(player));
	}

	private IEnumerator PetFoodCollected(PlayerComponent player)
	{
		// Hidden first so the coin disappears at once while the remaining steps run on later
		// frames.
		spriteContainer.renderer.enabled = false;
		yield return null;

		// Adds coinValue once for each pet of this faction. Two matching pets with coinValue 5 add
		// 10.
		for (var i = 0; i < player.GetPetAttributes().Count; i++) 
		{
			if (faction.IsEqual(player.GetPetAttributes()[i].GetFaction()))
			{
				StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostCoinValue), coinValue);
			}
		}
		yield return null;

		//increment value coin and bonus coins
		var petCoinBonus = player.GetPetFlyingCoinBonusByID(targetID);
		// Only a positive bonus from the pet with targetID adds coinValue × bonus.
		if (petCoinBonus > 0)
		{
			StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostCoinANDBonusValue), coinValue * petCoinBonus);
		}
		yield return null;

		player.GlowPetsByFaction(faction);
		yield return null;

		player.FirePetProjectile(coinValue, faction, targetID);
		yield return null;

		player.PetGemCollect(coinValue, faction, targetID);
		yield return null;

		// petCoinBonus may be 0, in which case the last-value stats are set to 0.
		IncrementStats(petCoinBonus);
		yield return null;

		string sfxName = null;
		if (coinValue == bronzeValue) 
		{
			sfxName = "sfx_flying_bronze_coin";
		}
		else if (coinValue == silverValue) 
		{
			sfxName = "sfx_flying_bronze_coin";
		}
		else 
		{
			sfxName = "sfx_flying_bronze_coin";
		}

		Jukebox.PlaySFX(sfxName);

		// Pooling deactivates the object, which stops this coroutine, so it comes last.
		spriteContainer.renderer.enabled = true;
		ObjectPool.instance.PoolItem(gameObject);
		yield return null;
	}

	void Awake()
	{
		petFoodMagnet = GetComponent<PetFoodMagnet>();

		spriteContainer = GetComponentInChildren<tk2dSprite>();   

		if (!spriteContainer)
		{
			Debug.LogError("There is no spriteContainer assigned!!", this);
		}
	}


	/// <summary>
	/// Starts the effect.
	/// </summary>
	/// <returns>The effect.</returns>
	/// <param name="ghostCoinType">Ghost coin type.</param>
	public IEnumerator StartEffect(CreatureFaction faction, string ghostCoinType, GameObject target)
	{
		// int.Parse throws when the target's name is not integer text.
		if (target)
		{
			targetID = int.Parse(target.name);
		}

		// Sprite index by faction: Blue 0, Red 1, Green 2. An unlisted type uses 0.
		int spriteId = 0;
		this.faction = faction;
		switch (this.faction.GetFactionType())
		{            
			case CreatureFaction.Type.Blue:
				spriteId = 0;               
				break;
			case CreatureFaction.Type.Green:
				spriteId = 2;                
				break;
			case CreatureFaction.Type.Red:
				spriteId = 1;                
				break;
		}
		spriteContainer.SetSprite(spriteId);

		coinType = ghostCoinType;
		// An unlisted coin type leaves coinValue and its earlier value unchanged.
		switch(ghostCoinType)
		{
			case "Bronze":
				coinValue = bronzeValue;
				break;
			case "Silver":
				coinValue = silverValue;
				break;
			case "Gold":             
				coinValue = goldValue;
				break;
		}

		petFoodMagnet.BeginMovement(target);

		yield return null;
	}

	public CreatureFaction GetFaction()
	{
		return this.faction;
	}

	/// <summary>
	/// Adds one to the per-type count and one to the overall count, then sets the faction's
	/// last-value stat to coinValue × bonus.
	/// </summary>
	private void IncrementStats(float bonus)
	{
		switch (coinType)
		{
			case "Bronze":
				StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatBronzeGhostCoins), 1);
				break;
			case "Silver":
				StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatSilverGhostCoins), 1);
				break;
			case "Gold":
				StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGoldGhostCoins), 1);
				break;
		}
		

		StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAllGhostCoins), 1);

		switch (faction.GetFactionType())
		{
			case CreatureFaction.Type.Blue:
				StatHandler.SetStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatLastBlueGhostCoinValue), coinValue * bonus);
				break;
			case CreatureFaction.Type.Green:
				StatHandler.SetStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatLastGreenGhostCoinValue), coinValue * bonus);
				break;
			case CreatureFaction.Type.Red:
				StatHandler.SetStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatLastRedGhostCoinValue), coinValue * bonus);
				break;
		}
	}
}
