/// <summary>
/// A key/value string pair read from a table row, id inherited.
/// </summary>
public class ConfigDataModel : BaseDataModel
{
	public string key, value;
}
