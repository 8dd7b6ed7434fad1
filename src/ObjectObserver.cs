/*
 * Raises OnEnableNotifier each time this object becomes enabled, so subscribers can react to that
 * moment.
 */
using UnityEngine;

public class ObjectObserver : MonoBehaviour 
{
	public delegate void OnEventDelegateNotifier();
	
	public event OnEventDelegateNotifier OnEnableNotifier;
	public event OnEventDelegateNotifier OnDisableNotifier;
	
	
	private void OnEnable()
	{
		if(OnEnableNotifier != null)
			OnEnableNotifier();
	}
}
