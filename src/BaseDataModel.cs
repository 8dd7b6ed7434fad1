/// <summary>
/// A row of a content table; id is the row's id as a decimal string.
/// </summary>
public class BaseDataModel
{
	public string id;
}
