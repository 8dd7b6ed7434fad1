// Stand-in for 2D Toolkit (tk2d): tk2dUIItem sends its named messages to a target and raises its events; SimulateClick stands in for a tap.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";
	public string SendMessageOnReleaseMethodName = "";

	public event System.Action OnDown;
	public event System.Action OnUp;
	public event System.Action OnClick;
	public event System.Action OnRelease;

	// Not in tk2d: a press and release over the item, in the order a tap gives them.
	public void SimulateClick()
	{
		Raise(OnDown, SendMessageOnDownMethodName);
		Raise(OnUp, SendMessageOnUpMethodName);
		Raise(OnClick, SendMessageOnClickMethodName);
		Raise(OnRelease, SendMessageOnReleaseMethodName);
	}

	private void Raise(System.Action handler, string methodName)
	{
		if (handler != null)
		{
			handler();
		}
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
		{
			sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.RequireReceiver);
		}
	}
}
