/// <summary>
/// A TUTORIAL_KEY_VALUE row; the reader fills only its value.
/// </summary>
public class TutorialKeyValueDataModel : BaseDataModel
{
	public string Value;
}
