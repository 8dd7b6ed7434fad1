/// <summary>
/// The DataModelAccess the game shares, reached as Singleton&lt;DMAccessManager&gt;.instance or
/// DMAccessManager.instance.
/// </summary>
public class DMAccessManager : DataModelAccess
{
	public static DMAccessManager instance
	{
		get { return Singleton<DMAccessManager>.instance; }
	}
}
