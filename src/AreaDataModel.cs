/// <summary>
/// Area fields added to LocalizedDataModel's; plain data with no behaviour.
/// </summary>
public class AreaDataModel : LocalizedDataModel
{
	public int bgmId, bossEnd, bossStart, endPoint, releaseAreaId, releaseMapId, startPoint;
}
