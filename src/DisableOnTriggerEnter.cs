/*
 * Deactivates a chosen object whenever any 2D collider enters this trigger while that object is
 * active.
 */
using UnityEngine;

public class DisableOnTriggerEnter : MonoBehaviour {

	[SerializeField] private GameObject toDisable;

	void OnTriggerEnter2D(Collider2D other)
	{
		if(toDisable.activeSelf)
		{
			toDisable.SetActive(false);
		}
	}

}
