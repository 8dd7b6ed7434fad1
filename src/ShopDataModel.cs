/// <summary>
/// One shop row's values; paymentType is a plain int, no logic.
/// </summary>
public class ShopDataModel : LocalizedDataModel
{
	public int num, objectId, objectType, paymentType, price, unlockedAftMissionId;
	public string closedAt, openedAt;
}
