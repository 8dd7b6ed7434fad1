/*
 * A check box whose state is shown by the check sprite's alpha: 1 when checked and 0 when not. A
 * click toggles it through SetSelected, which raises OnChangeStatusEvent even when the state is
 * unchanged. CancelSelection clears it without raising the event.
 */
using UnityEngine;

public class CheckBoxUIController : MonoBehaviour
{
	public delegate void ChangeStatusNotifier(bool state);
	public event ChangeStatusNotifier OnChangeStatusEvent;

	[SerializeField]
	private tk2dSprite checkSprite = null;

	private bool isChecked = false;

	#region Game_Flow
	// Use this for initialization
	void Start ()
	{
		InitCheckedStatus();
	}

	#endregion

	private void InitCheckedStatus()
	{
		checkSprite.Alpha = isChecked? 1 : 0;
	}

	void OnClick()
	{
		SetSelected(!isChecked);
	}

	#region Public Interface
	public void SetSelected(bool selectStatus)
	{
		isChecked = selectStatus;
		checkSprite.Alpha = isChecked? 1 : 0;
		//Invoke the event
		if(OnChangeStatusEvent != null) OnChangeStatusEvent(isChecked);
	}
	public bool GetIsChecked()
	{
		return isChecked;
	}

	public void CancelSelection()
	{
		isChecked = false;
		checkSprite.Alpha = 0;
	}
	#endregion

  	
}
