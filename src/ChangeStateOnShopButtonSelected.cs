using UnityEngine;

/// <summary>
/// On the shop's select popup: shows selectedState when the handed shop button is selected (the
/// button then deselects), else unselectedState.
/// </summary>
public class ChangeStateOnShopButtonSelected : MonoBehaviour
{
	public GobStateMachine stateMachine;
	public GameObject selectedState;
	public GameObject unselectedState;

	public void OnShopButtonSelected(ShopButton shopButton)
	{
		stateMachine.ChangeState(shopButton.IsSelected() ? selectedState : unselectedState);
	}
}
