using UnityEngine;

/// <summary>
/// An on/off toggle of two buttons: while on, only OffButton shows (a press turns it off), while off
/// only OnButton.
/// </summary>
public class UIOnOffButton : MonoBehaviour
{
	public tk2dButton OnButton;
	public tk2dButton OffButton;
	private bool wired;

	public void Init(bool isOn)
	{
		if(!wired)
		{
			wired = true;
			OnButton.ButtonPressedEvent += delegate(tk2dButton source) { Init(true); };
			OffButton.ButtonPressedEvent += delegate(tk2dButton source) { Init(false); };
		}
		
		OnButton.gameObject.SetActive(!isOn);
		OffButton.gameObject.SetActive(isOn);
	}
}
