// Stand-in for NGUI (UIButtonMessage): sends a named message, with the sender, to a target object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public bool includeChildren = false;

	// Sends functionName to target (this object when unset), or to target and all its children.
	protected void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject to = target != null ? target : gameObject;
		if (!includeChildren)
		{
			to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			return;
		}
		foreach (Transform t in to.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
