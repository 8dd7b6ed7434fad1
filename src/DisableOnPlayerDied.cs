/*
 * Deactivates its GameObject when the static PlayerComponent.PlayerDiedEvent fires, and
 * unsubscribes only on destroy.
 */
using UnityEngine;

public class DisableOnPlayerDied : MonoBehaviour {

	PlayerComponent player = null;

	void Start()
	{
		PlayerComponent.PlayerDiedEvent += OnPlayerDied;
	}

	void OnDestroy()
	{
		PlayerComponent.PlayerDiedEvent -= OnPlayerDied;
	}

	void OnPlayerDied()
	{
		gameObject.SetActive(false);
	}


}
