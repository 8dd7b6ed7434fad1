/// <summary>
/// A localized map row with its asset bundle and event given by numeric id.
/// </summary>
public class MapDataModel : LocalizedDataModel
{
	public int assetBundleId, eventId;
}
