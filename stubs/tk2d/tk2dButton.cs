// Stand-in for 2D Toolkit (tk2d): tk2dButton keeps its sprite, sound and scale settings; SimulateClick does what a release over it does.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public Camera viewCamera;
	public string buttonDownSprite;
	public string buttonUpSprite;
	public string buttonPressedSprite;
	public AudioClip buttonDownSound;
	public AudioClip buttonUpSound;
	public AudioClip buttonPressedSound;
	public GameObject targetObject;
	public string messageName = "";
	public float targetScale = 1f;
	public float scaleTime;
	public float pressedWaitTime;

	public event ButtonHandlerDelegate ButtonPressedEvent;

	// Not in tk2d: raises ButtonPressedEvent and sends messageName to targetObject.
	public void SimulateClick()
	{
		if (ButtonPressedEvent != null)
		{
			ButtonPressedEvent(this);
		}
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
		{
			targetObject.SendMessage(messageName);
		}
	}
}
