/// <summary>
/// Raw string key/value row; ConstantsDataModel holds the ones kept as ints.
/// </summary>
public class ConstantDataModel : BaseDataModel
{
	public string key, value;
}
