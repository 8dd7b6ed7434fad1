using UnityEngine;

/// <summary>
/// Sits on a shop button: a click on uiItem (or RequestChangeState) asks the listeners (ShopUI) to move
/// stateMachine to requestedState, instead of moving it here.
/// </summary>
public class ChangeStateRequestDelegate : MonoBehaviour
{
	public delegate void ChangeStateRequest(GameObject requester, GobStateMachine stateMachine, GameObject requestedState);
	public event ChangeStateRequest ChangeStateRequestEvent;

	public GobStateMachine stateMachine;
	public GameObject requestedState;
	[SerializeField] private tk2dUIItem uiItem;

	private void OnEnable()
	{
		if(uiItem != null)
		{
			uiItem.OnClick += RequestChangeState;
		}
	}

	private void OnDisable()
	{
		if(uiItem != null)
		{
			uiItem.OnClick -= RequestChangeState;
		}
	}

	public void RequestChangeState()
	{
		if(ChangeStateRequestEvent != null)
		{
			ChangeStateRequestEvent(gameObject, stateMachine, requestedState);
		}
	}
}
