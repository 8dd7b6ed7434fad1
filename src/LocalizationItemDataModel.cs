/// <summary>
/// A localization row: id is its key, one text per language.
/// </summary>
public class LocalizationItemDataModel : BaseDataModel
{
	public string englishString, spanishString, japaneseString, frenchString, germanString, italianString;
}
