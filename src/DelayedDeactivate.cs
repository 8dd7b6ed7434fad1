/*
 * Deactivates its object a set delay after OnDelayedDeactivate; calling it again cancels and
 * restarts the countdown.
 */
using UnityEngine;

public class DelayedDeactivate : MonoBehaviour {

	[SerializeField]private float delay = 1f;

	public void OnDelayedDeactivate()
	{
		CancelInvoke( "Deactivate" );
		Invoke("Deactivate",delay);
	}

	void Deactivate()
	{
		gameObject.SetActive( false );
	}
}
