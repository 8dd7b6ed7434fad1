/*
 * Turns four input messages (down, up, click and release) into C# events. Each private handler
 * raises its matching event only when that event has subscribers. MESSAGE_TYPE names the same four
 * kinds.
 */
using UnityEngine;

public class ButtonBehaviour : MonoBehaviour {
	public enum MESSAGE_TYPE
	{
		ON_DOWN,
		ON_UP,
		ON_CLICK,
		ON_RELEASE,
	};

	public delegate void OnEventDelegateNotifier();

	public event OnEventDelegateNotifier OnDownEventNotifier;
	public event OnEventDelegateNotifier OnUpEventNotifier;
	public event OnEventDelegateNotifier OnClickEventNotifier;
	public event OnEventDelegateNotifier OnReleaseEventNotifier;


	private void OnDownEvent()
	{
		if(OnDownEventNotifier != null) OnDownEventNotifier();
	}

	private void OnUpEvent()
	{
		if(OnUpEventNotifier != null) OnUpEventNotifier();
	}

	private void OnClickEvent()
	{
		if(OnClickEventNotifier != null) OnClickEventNotifier();
	}
	private void OnReleaseEvent()
	{
		if(OnReleaseEventNotifier != null) OnReleaseEventNotifier();
	}

}
