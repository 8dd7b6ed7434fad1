/// <summary>
/// Gift row: an object id, its quantity and a type, all ints.
/// </summary>
public class GiftDataModel : BaseDataModel
{
	public int objectId, quantity, type;
}
