/// <summary>
/// A LocalizedDataModel with one extra field holding a sprite name.
/// </summary>
public class ItemDataModel : LocalizedDataModel
{
	public string spriteName;
}
