using System.Collections.Generic;

/// <summary>
/// Content kept in memory: the constants and tutorial texts that DataModelAccess caches, and the
/// characters that UserCharacter has loaded.
/// </summary>
public static class CacheManager
{
	public static ConstantsDataModel constantsDM;
	public static Dictionary<string, string> tutorialKeyValueDM;
	public static Dictionary<string, CharacterDataModel> characterDM = new Dictionary<string, CharacterDataModel>();
}
