using UnityEngine;
using LitJson;

/// <summary>
/// Values kept on the device through PlayerPrefs, one key space per storage. Strings are kept as
/// they are, other values as JSON.
/// </summary>
public class KeyValueStorage
{
	public enum Storage
	{
		LOCALUSER,
		TUTORIAL
	}

	private string prefix;

	private KeyValueStorage(Storage storage)
	{
		prefix = storage + ".";
	}

	public static KeyValueStorage Instance(Storage storage)
	{
		return new KeyValueStorage(storage);
	}

	/// <summary>
	/// default(T) when the key was never set.
	/// </summary>
	public T GetValue<T>(string key)
	{
		if (!PlayerPrefs.HasKey(prefix + key))
		{
			return default(T);
		}
		string text = PlayerPrefs.GetString(prefix + key);
		if (typeof(T) == typeof(string))
		{
			return (T)(object)text;
		}
		return JsonMapper.ToObject<T>(text);
	}

	/// <summary>
	/// A null value removes the key.
	/// </summary>
	public void SetValue<T>(string key, T val)
	{
		if (val == null)
		{
			PlayerPrefs.DeleteKey(prefix + key);
		}
		else
		{
			PlayerPrefs.SetString(prefix + key, val is string ? (string)(object)val : JsonMapper.ToJson(val));
		}
		PlayerPrefs.Save();
	}
}
