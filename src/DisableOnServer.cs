/*
 * Destroys its GameObject on Awake unless AppConfig.ServerDev is one of two listed servers.
 */
using UnityEngine;

public class DisableOnServer : MonoBehaviour {
	void Awake()
	{
        if (AppConfig.ServerDev != "http://dev-server.example" && AppConfig.ServerDev != "http://qa-server.example")
		{
			Destroy(this.gameObject);
		}
	}
}
