/// <summary>
/// The run's statistics, kept by name in the StatHandler table. A type's number is its code in the
/// missions' star conditions: "(1,2)" asks for distance and all coins.
/// </summary>
public class RunnerStats
{
	/// <summary>
	/// Each value is a star-condition code and each name is a StatHandler key, so members must only
	/// be appended: inserting, removing or reordering one renumbers every later member and sends
	/// stored conditions to other stats.
	/// </summary>
	public enum RunnerStatType
	{
		/// <summary>
		/// Counting on from 1, RunnerStatAllCoins is 2, RunnerStatJump 3, RunnerStatPoints 5, and
		/// the last, RunnerStatWarpPowerUp, 57; no stat has 0.
		/// </summary>
		RunnerStatDistance = 1,
		RunnerStatAllCoins,
		RunnerStatJump,
		RunnerStatDestroyAnyObstacle,
		RunnerStatPoints,
		RunnerStatNumberDefeatedBosses,
		RunnerStatAllGhostCoins,
		RunnerStatAnyPowerUp,
		RunnerStatBaseRunPoints,
		RunnerStatBonusCoinValue,
		RunnerStatBronzeCoins,
		RunnerStatBronzeGhostCoins,
		RunnerStatBronzeInFever,
		RunnerStatCoinBonus,
		RunnerStatCoinMultiplierPowerUp,
		RunnerStatCoinValue,
		RunnerStatCoinsInFever,
		RunnerStatDeckRunPoints,
		RunnerStatDefeatStage1Boss,
		RunnerStatDefeatStage2Boss,
		RunnerStatDefeatStage3Boss,
		RunnerStatDefeatStage4Boss,
		RunnerStatDestroyBlueObstacle,
		RunnerStatDestroyGreenObstacle,
		RunnerStatDestroyRedObstacle,
		RunnerStatDistanceTravelled,
		RunnerStatDoubleJump,
		RunnerStatFeverPowerUp,
		RunnerStatGhostCoinANDBonusValue,
		RunnerStatGhostCoinValue,
		RunnerStatGhostGoldBonusFromStars,
		RunnerStatGhostGoldEarned,
		RunnerStatGhostGoldTotal,
		RunnerStatGoldGhostCoins,
		RunnerStatInvinciblePowerUp,
		RunnerStatLastBlueGhostCoinValue,
		RunnerStatLastBonusCoinValue,
		RunnerStatLastGreenGhostCoinValue,
		RunnerStatLastRedGhostCoinValue,
		RunnerStatMagnetPowerUp,
		RunnerStatSilverCoins,
		RunnerStatSilverGhostCoins,
		RunnerStatSilverInFever,
		RunnerStatSpecialItemCauldronBlue,
		RunnerStatSpecialItemCauldronGreen,
		RunnerStatSpecialItemCauldronRed,
		RunnerStatSpecialItemCrystalBlue,
		RunnerStatSpecialItemCrystalGreen,
		RunnerStatSpecialItemCrystalRed,
		RunnerStatSpecialItemEggBlue,
		RunnerStatSpecialItemEggGreen,
		RunnerStatSpecialItemEggRed,
		RunnerStatSpecialItemMushroomBlue,
		RunnerStatSpecialItemMushroomGreen,
		RunnerStatSpecialItemMushroomRed,
		RunnerStatSpecialItemTrapIcon,
		RunnerStatWarpPowerUp
	}

	/// <summary>
	/// The key is the member name, such as "RunnerStatDistance", so renaming a member changes its
	/// key; a value with no member gives its number as text.
	/// </summary>
	public static string GetStatName(RunnerStatType type)
	{
		return type.ToString();
	}
}
