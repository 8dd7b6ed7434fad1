/// <summary>
/// Holds three integer fields on top of BaseDataModel, with no logic.
/// </summary>
public class ShopBundleDataModel : BaseDataModel
{
	public int bundledId, bundledNum, shopId;
}
