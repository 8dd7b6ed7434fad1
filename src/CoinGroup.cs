/*
 * Tracks coins registered with AddCoin, summing their points and a bonus, and counts down as each
 * one is picked up. When the count reaches zero it records bonus stats if the bonus is large
 * enough. For a coin tagged BossCoin it also has the player fire a projectile worth the group's
 * points.
 */
using UnityEngine;
using System.Collections.Generic;


public class CoinGroup : MonoBehaviour
{
	public float bonusPercentage = 100.0f;

	private bool isGroupCollected = false;
	private List<CoinEffect> listCoins = new List<CoinEffect>();
	private int groupBonus = 0;
	public int coinsToCollect = 0;
	public int groupPoints = 0;
	private int bonusPerCoin = 0;

	void Awake()
	{
		// The integer cast truncates: 100 gives 1, 150 gives 1, 250 gives 2, and anything below
		// 100 gives 0, which means no bonus.
		bonusPerCoin = (int)(bonusPercentage/100f);
		ClearCoinGroup();
	}



	void Start()
	{
		//Make sure the coin groups are tagged correctly.
		if(tag != "CoinGroup" && tag != "BossCoin")
		{
			Log.Error("YOUR TAG IS NOT SET CORRECTLY ON THIS COIN GROUP!", this);
		}
	}

	public void ClearCoinGroup()
	{
		listCoins.Clear();
		groupBonus = 0;
		coinsToCollect = 0;
		groupPoints = 0;
	}

	public void PickUpCoin(CoinEffect coin, PlayerComponent player)
	{
		coinsToCollect--;
		if(coinsToCollect <= 0)
		{
			// We're using min bonus as 2x coin value
			int modBonus = groupBonus / coin.scoreValue;
			// Needs at least twice the last coin's value; three coins worth 10 at bonusPerCoin 1
			// give groupBonus 30, so modBonus is 3 and the bonus counts.
			if(modBonus > 1)
			{
				Jukebox.PlaySFX("sfx_coin_bonus");

				StatHandler.SetStat( RunnerStats.GetStatName( RunnerStats.RunnerStatType.RunnerStatLastBonusCoinValue ), groupBonus );
				StatHandler.IncrementStat( RunnerStats.GetStatName( RunnerStats.RunnerStatType.RunnerStatBonusCoinValue ), groupBonus);
				StatHandler.IncrementStat( RunnerStats.GetStatName( RunnerStats.RunnerStatType.RunnerStatCoinBonus ), 1);
			}

			if(coin.CompareTag("BossCoin"))
			{
				player.FireProjectile(groupPoints);
			}
		}
	}

	public void AddCoin(CoinEffect coinEffect)
	{
		listCoins.Add(coinEffect);
		coinEffect.SetParent(this);
		groupPoints += coinEffect.scoreValue;
		coinsToCollect++;
		groupBonus += bonusPerCoin * coinEffect.scoreValue;
	}
}
