/// <summary>
/// A content row whose name and description are localization keys; name and description give
/// the text in the current language.
/// </summary>
public class LocalizedDataModel : BaseDataModel
{
	public string keyName;
	public string keyDescription;

	public string name
	{
		get { return Singleton<LocalizationManager>.instance.Get(keyName); }
	}

	public string description
	{
		get { return Singleton<LocalizationManager>.instance.Get(keyDescription); }
	}
}
