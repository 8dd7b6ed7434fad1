/// <summary>
/// Gacha row of ints and strings; flags like isLoop are ints, and open/close times stay unparsed
/// strings.
/// </summary>
public class GachaDataModel : LocalizedDataModel
{
	public int bannerId, displayOrder, eventId, isCountDown, isLoop, isRetry, itemId, maxDrawNum;
	public int num1, num2, paymentType, price1, price2, srBonusBannerId, srBonusCharacterIds;
	public int stepUpId, stepUpNum, type, unlockedAftMissionId;
	public string closeAt, openedAt, keyInfo, showCardRule, srBonusClosedAt, srBonusOpenedAt;
}
