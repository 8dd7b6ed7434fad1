using UnityEngine;

/// <summary>
/// Selecting a level on the map moves stateMachine to levelSelectedState (the mission dialog).
/// </summary>
public class ChangeStateOnLevelSelected : MonoBehaviour
{
	public GobStateMachine stateMachine;
	public GameObject levelSelectedState;

	public void OnLevelSelected()
	{
		stateMachine.ChangeState(levelSelectedState);
	}
}
