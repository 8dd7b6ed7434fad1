/*
 * Gives key-based read and write access to the local-user KeyValueStorage and loads its stored
 * "common" JSON entry. Init must run before AddData or GetData, since they use the storage it
 * opens.
 */
using UnityEngine;
using LitJson;

public class LocalUserProfileManager : Singleton<LocalUserProfileManager> {
	[SerializeField]
	private JsonData localUserData;
	private static KeyValueStorage kvs;

	public void Init() {
		LoadProfile();
	}
	
	private void LoadProfile()
    {
        // The storage is static, so only the first Init opens it and loads "common".
        if (kvs == null)
        {
            kvs = KeyValueStorage.Instance(KeyValueStorage.Storage.LOCALUSER);
            localUserData = kvs.GetValue<JsonData>("common");
            if (localUserData == null)
            {
                localUserData = new JsonData();
            }
        }
    }

    public void AddData<T>(string key, T val)
    {
        kvs.SetValue(key, val);
    }

    public T GetData<T>(string key)
    {
        return kvs.GetValue<T>(key);
    }
}
