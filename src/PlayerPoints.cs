/*
 * Keeps a running score from stat values that StatHandler pushes in. While the component is
 * enabled, four handlers cache the coin value, bonus coins, flying coin bonus and distance. Each
 * frame Update folds these into points and gold and writes them back as stats. StopCounting
 * freezes points and gold at their last values. SetMultiplier scales only the coin part of the
 * score.
 */
using UnityEngine;

public class PlayerPoints : MonoBehaviour 
{
	private float goldEarned = 0;
	private int points = 0;
	
	private float coinValue = 0;
	private float coinBonusAmount = 0;
	private float flyingCoinBonusValue = 0;
	private float distance = 0;
	
	private float totalMultiplier = 0.0f;

	/// <summary>
	/// Nothing in this class sets this back to true, so once StopCounting runs the totals stay
	/// frozen for the life of the component.
	/// </summary>
	private bool shouldCount = true;

	public void SetMultiplier(float total)
	{
		totalMultiplier = total;
	}

	public int GetPoints()
	{
		return points;
	}
	
	public float GetGoldEarned()
	{
		return goldEarned;
	}

	public void StopCounting()
	{
		shouldCount = false;
	}

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps exactly one registration across
		// re-enables; while disabled, changes are missed and the cached values keep their last
		// values.
		StatHandler.SubscribeToChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatCoinValue), CoinValueChangeHandler);
		StatHandler.SubscribeToChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDistance), DistanceChangeHandler);
		StatHandler.SubscribeToChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatBonusCoinValue), CoinBonusAmountChangeHandler);
		StatHandler.SubscribeToChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostCoinANDBonusValue), FlyingCoinBonusValueAmountChangeHandler);
	}

	void OnDisable()
	{
		StatHandler.UnsubscribeFromChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatCoinValue), CoinValueChangeHandler);
		StatHandler.UnsubscribeFromChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDistance), DistanceChangeHandler);
		StatHandler.UnsubscribeFromChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatBonusCoinValue), CoinBonusAmountChangeHandler);
		StatHandler.UnsubscribeFromChanged(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostCoinANDBonusValue), FlyingCoinBonusValueAmountChangeHandler);
	}
	
	void Update ()
	{
		if (shouldCount)
		{
			// The multiplier adds a fraction of the coin sum on top of it, e.g. coinValue 12,
			// bonus 5, multiplier 0.25 gives 17 + 4.25 = 21.25, rounded to 21; with the default
			// multiplier of 0 the result is just the rounded sum.
			float coinTotal = (float)Mathf.RoundToInt(coinValue + coinBonusAmount + (coinValue + coinBonusAmount)*totalMultiplier);
			float flyingCoinTotal = (float)Mathf.RoundToInt(flyingCoinBonusValue);
			// Continuing the example, distance 100.4 plus 21 coins plus a flying total of 3 gives
			// 124.4, stored as 124 points.
			points = Mathf.RoundToInt(distance + coinTotal + flyingCoinTotal);
	        // Gold grows with the square root of points, so 124 points gives about 11.14, rounded
	        // to 11 gold.
	        goldEarned = Mathf.RoundToInt(Mathf.Sqrt(points));
			
			// Stats are overwritten with SetStat every frame rather than incremented, so they
			// mirror the latest totals; both gold stats receive the same value.
			StatHandler.SetStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatPoints),points);
			StatHandler.SetStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostGoldEarned),goldEarned);
			StatHandler.SetStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatGhostGoldTotal),goldEarned);
			StatHandler.SetStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatBaseRunPoints),coinTotal);
			StatHandler.SetStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDeckRunPoints),flyingCoinTotal);
		}
	}
	
	void CoinValueChangeHandler(StatHandler.StatInfo stat)
	{
		coinValue = stat.Value;
	}

	void DistanceChangeHandler(StatHandler.StatInfo stat)
	{
		distance = stat.Value;
	}

	void CoinBonusAmountChangeHandler(StatHandler.StatInfo stat)
	{
		coinBonusAmount = stat.Value;
	}

	void FlyingCoinBonusValueAmountChangeHandler(StatHandler.StatInfo stat) {
		flyingCoinBonusValue = stat.Value;
	}

}
