/// <summary>
/// The CONSTANT rows the game keeps as ints (CacheManager.constantsDM).
/// </summary>
public class ConstantsDataModel
{
	public int energyRechargeRate, pointPerfectWin, pointWin, pointLose, pointPerfectLose;
	public int initialPlayerHp, levelUpHpIncrease, maxPlayerLev;
}
