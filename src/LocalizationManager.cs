using UnityEngine;
using Mono.Data.Sqlite;

/// <summary>
/// The texts of the content DB's localization table in the system language. A key whose text is empty in that
/// language gets the English one; a key without a row, or asked while the content DB is not connected, gives the key
/// itself (LocalizeTextMesh relies on it).
/// </summary>
public class LocalizationManager : Singleton<LocalizationManager>
{
	public string Get(string key)
	{
		DMAccessManager dataModels = DMAccessManager.instance;
		if (string.IsNullOrEmpty(key) || !dataModels.IsConnected())
		{
			return key;
		}
		string text = null;
		string sql = "SELECT " + CurrentLanguageForServer(Application.systemLanguage) + ", en FROM localization WHERE key = ?";
		try
		{
			dataModels.OpenReader(sql, delegate(SqliteDataReader reader)
			{
				if (reader.Read())
				{
					text = reader.GetValue(0) as string;
					if (string.IsNullOrEmpty(text))
					{
						text = reader.GetValue(1) as string;
					}
				}
			}, key);
		}
		catch (System.Exception x)
		{
			Log.Error("Localization of " + key + " failed: " + x.Message);
		}
		return string.IsNullOrEmpty(text) ? key : text;
	}

	/// <summary>
	/// The locale the server is told: the language's column in the localization table, English for the others.
	/// </summary>
	public string CurrentLanguageForServer(SystemLanguage language)
	{
		switch (language)
		{
			case SystemLanguage.Spanish:
				return "es";
			case SystemLanguage.Japanese:
				return "jp";
			case SystemLanguage.French:
				return "fr";
			case SystemLanguage.German:
				return "de";
			case SystemLanguage.Italian:
				return "it";
			default:
				return "en";
		}
	}
}
