/// <summary>
/// Extends the localized data model with one public integer field, probability.
/// </summary>
public class TipsDataModel : LocalizedDataModel
{
	public int probability;
}
