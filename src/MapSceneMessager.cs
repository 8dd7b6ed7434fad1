using UnityEngine;
using System;

/// <summary>
/// This class is used to send messages/requests from/to a particular scene
/// </summary>
public class MapSceneMessager : MonoBehaviour {
	public static Action EnterShopEventList;

	public MapSceneMessager ()
	{
	}

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// It will invoke the enter shop event in all the objects which have added this event to list.
	/// </summary>
	public static void EnterShopEvent(){
		// Invoking the delegate with no subscribers would throw, so the broadcast is skipped when
		// nobody has subscribed.
		if(EnterShopEventList != null){
			EnterShopEventList();
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
