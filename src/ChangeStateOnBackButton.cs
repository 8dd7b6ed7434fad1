using UnityEngine;

/// <summary>
/// The back key (MapController.OnBackButton) moves stateMachine to backState.
/// </summary>
public class ChangeStateOnBackButton : MonoBehaviour
{
	public GobStateMachine stateMachine;
	public GameObject backState;

	public void OnBackButton()
	{
		stateMachine.ChangeState(backState);
	}
}
