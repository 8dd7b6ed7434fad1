/*
 * Holds a reference to a mission amount text mesh; enabling the object does nothing.
 */
using UnityEngine;

public class MissionAmountText : MonoBehaviour 
{
	[SerializeField] private TextMesh missionAmount;
	
	
	
	private void OnEnable()
	{
	}
}
