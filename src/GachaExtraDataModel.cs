/// <summary>
/// A gacha_extra row; the table has no id column.
/// </summary>
public class GachaExtraDataModel : LocalizedDataModel
{
	public int gachaId, giftId, num;
}
