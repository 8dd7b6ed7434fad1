/*
 * Unity component that stores a level ID string, with a setter and getter, and a serialized
 * TimeStep value.
 */
using UnityEngine;

public class VisualLevelBehaviour : MonoBehaviour {

	public string GameLevelID;
	
	
	[SerializeField]
	public float TimeStep;
	
	public void SetLevelID(string id)
	{
		GameLevelID = id;
	}
	public string GetGameLevelID()
	{
		return GameLevelID;
	}
}
