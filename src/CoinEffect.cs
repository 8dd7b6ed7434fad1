/*
 * A collectible coin whose score comes from three shared static tiers chosen by a type string. It
 * restores that score whenever it is enabled and switches sprite clips between normal,
 * boost-attack and multiplier looks. Picking it up through PickUpAnim records stats, notifies its
 * CoinGroup, turns off any CoinMagnetMover on it, then raises OnPickUpCoin. SetCoinValues has to
 * run before SetType, because SetType copies the current static value into origScoreValue.
 */
using System;
using UnityEngine;

public class CoinEffect : CollisionEffect
{
	public delegate void OnPickUpCoinEvent(CoinEffect coinEffect);

	public event OnPickUpCoinEvent OnPickUpCoin;

	/// <summary>
	/// Shared by every coin. IncrementStats compares coins against these tiers by value, so if two
	/// tiers are equal a coin counts as the first one that matches.
	/// </summary>
	public static int BronzeCoinValue	{ get; private set; }
	public static int SilverCoinValue	{ get; private set; }
	public static int GoldCoinValue		{ get; private set; }

	public static void SetCoinValues(int bronze, int silver, int gold)
	{
		BronzeCoinValue = bronze;
		SilverCoinValue = silver;
		GoldCoinValue = gold;
	}
	private CoinGroup parentGroup;
	/// <summary>
	/// Working value that is set back to origScoreValue on enable, EnableEffect and SetType;
	/// CoinGroup totals and the coin-value stat both add this value.
	/// </summary>
	public int scoreValue;
	private int origScoreValue;
	private tk2dSpriteAnimator spriteAnim;
	[SerializeField]
	private string regularCoinAnimName;
	[SerializeField]
	private string regularCoinMultTransitionAnimName; 
	[SerializeField]
	private string regularCoinMultAnimName;
	[SerializeField]
	private string boostAttackCoinAnimName;
	[SerializeField]
	private string boostAttackCoinMultTransitionAnimName;
	[SerializeField]
	private string boostAttackCoinMultAnimName;


	void Awake()
	{
		spriteAnim = GetComponent<tk2dSpriteAnimator>();
		if(spriteAnim)
		{
			spriteAnim.Play(regularCoinAnimName);
		}
	}

	void OnEnable()
	{
		ResetScoreValue();
	}

	void OnDisable()
	{
		StartNormalAnimation();
	}

	public void SetType(string type)
	{
		// Matched by substring in Bronze, Silver, Gold order, so "BronzeBig" gets the bronze
		// value; a string matching none keeps the previous origScoreValue.
		if(type.Contains("Bronze"))
		{
			origScoreValue = BronzeCoinValue;
		}
		else if(type.Contains("Silver"))
		{
			origScoreValue = SilverCoinValue;
		}
		else if(type.Contains("Gold"))
		{
			origScoreValue = GoldCoinValue;
		}
		ResetScoreValue();
	}

	public void StartMultiplyAnimation(PlayerComponent player)
	{
		// The boost clips are used only for coins tagged BossCoin while the player's
		// attackMultiplier is above zero; every other case gets the regular multiplier clips.
		if( gameObject.CompareTag("BossCoin") && player.attackMultiplier > 0)
		{
			BoostMultiplyAnimation();
		}
		else
		{
			RegularMultiplyAnimation();
		}
	}

	private void RegularMultiplyAnimation()
	{
		StopAllCoroutines();
		if(spriteAnim != null)
		{
			// With a transition clip named, the loop clip starts from the completion callback;
			// without one the loop plays at once, and with neither the current clip keeps playing.
			if(!string.IsNullOrEmpty(regularCoinMultTransitionAnimName))
			{
				// The handler replaces any earlier one, and going back to the normal or boost clip
				// clears it, so each completed clip replays the loop animation once.
				spriteAnim.AnimationCompleted = (_, clip) => 
				{
					if(!string.IsNullOrEmpty(regularCoinMultAnimName))
					{
						spriteAnim.Play(regularCoinMultAnimName);
					}
				};
				spriteAnim.Play (regularCoinMultTransitionAnimName);
			}
			else if(!string.IsNullOrEmpty(regularCoinMultAnimName))
			{
				spriteAnim.Play(regularCoinMultAnimName);
			}
		}
	}

	private void BoostMultiplyAnimation()
	{
		StopAllCoroutines();
		if(spriteAnim != null)
		{
			if(!string.IsNullOrEmpty(boostAttackCoinMultTransitionAnimName))
			{
				// Same chain as the regular variant, using the boost clip names.
				spriteAnim.AnimationCompleted = (_, clip) => 
				{
					if(!string.IsNullOrEmpty(boostAttackCoinMultAnimName))
					{
						spriteAnim.Play(boostAttackCoinMultAnimName);
					}
				};
				spriteAnim.Play (boostAttackCoinMultTransitionAnimName);
			}
			else if(!string.IsNullOrEmpty(boostAttackCoinMultAnimName))
			{
				spriteAnim.Play(boostAttackCoinMultAnimName);
			}
		}
	}

	public override void DisableEffect()
	{
		StopAllCoroutines();
		if(spriteAnim)
		{
			spriteAnim.StopAndResetFrame();
		}
	}

	public override void EnableEffect()
	{
		ResetScoreValue();
		StartNormalAnimation();
	}
	
	public void StartNormalAnimation()
	{
		StopAllCoroutines();
		if(spriteAnim)
		{
			// Clearing the handler stops a pending multiplier transition from switching back to
			// the loop clip after this call.
			spriteAnim.AnimationCompleted = null;
			spriteAnim.Play(regularCoinAnimName);
		}
	}

	public void StartBoostAttackAnimation()
	{
		StopAllCoroutines();
		if(spriteAnim)
		{
			spriteAnim.AnimationCompleted = null;
			spriteAnim.Play(boostAttackCoinAnimName);
		}
	}

	public void PickUpAnim(PlayerComponent player)
	{
		// Stats and group bookkeeping in DoEffect finish before listeners hear of the pickup.
		DoEffect(player);
		if(OnPickUpCoin != null)
		{
			OnPickUpCoin(this);
		}
	}

	public void SetParent(CoinGroup parent)
	{
		parentGroup = parent;
	}

	public override void DoEffect(PlayerComponent player)
	{
		CoinMagnetMover magnet = GetComponent<CoinMagnetMover>();
		IncrementStats(player);
		if(parentGroup)
		{
			parentGroup.PickUpCoin(this, player);
		}
		if(magnet)
		{
			magnet.enabled = false;
		}
	}

	public void ResetScoreValue()
	{
		scoreValue = origScoreValue;
	}

	public int GetOrigScoreValue()
	{
		return origScoreValue;
	}
	private void IncrementStats(PlayerComponent player)
	{
		// Incrementing various stats
		if( player != null )
		{
			StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAllCoins),1);
			// Adds the current scoreValue, which differs from origScoreValue if other code changed
			// it since the last reset.
			StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatCoinValue), scoreValue);

			// A gold coin adds only to the two totals, with no tier counter and no sound, unless
			// its value equals another tier's.
			if(origScoreValue == CoinEffect.BronzeCoinValue)
			{
				StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatBronzeCoins),1);
				Jukebox.PlayCoinSFX(Jukebox.SFX_COINS);
			}
			else if(origScoreValue == CoinEffect.SilverCoinValue)
			{
				StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatSilverCoins),1);
				Jukebox.PlaySFX("sfx_big_gold_coin");
			}

			// Fever counters are added on top of the ordinary ones, with the same bronze and
			// silver split.
			if(player.ShouldFever)
			{
				StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatCoinsInFever),1);
				if(origScoreValue == CoinEffect.BronzeCoinValue)
				{
					StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatBronzeInFever),1);
				}
				else if(origScoreValue == CoinEffect.SilverCoinValue)
				{
					StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatSilverInFever),1);
				}
			}
		}
	}
}
