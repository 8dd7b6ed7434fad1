using UnityEngine;

/// <summary>
/// Moves stateMachine to state; a UI item sends "ChangeState" to it, or code calls it.
/// </summary>
public class ChangeStateButton : MonoBehaviour
{
	public GobStateMachine stateMachine;
	public GameObject state;

	public void ChangeState()
	{
		stateMachine.ChangeState(state);
	}
}
