using UnityEngine;

/// <summary>
/// Shows one GameObject state at a time: ChangeState deactivates the state shown before and activates
/// the new one; ResetState goes back to initialState (no state shown when it is unset).
/// </summary>
public class GobStateMachine : MonoBehaviour
{
	[SerializeField] private GameObject initialState;
	public GameObject currentState;

	public void ChangeState(GameObject state)
	{
		if(currentState != null && currentState != state)
		{
			currentState.SetActive(false);
		}
		
		currentState = state;
		
		if(state != null)
		{
			state.SetActive(true);
		}
	}

	public void ResetState()
	{
		ChangeState(initialState);
	}
}
