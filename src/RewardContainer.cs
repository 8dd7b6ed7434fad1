/*
 * Fills a reward row from a reward data model: the threshold text, plus the amount prefixed with
 * "x", which is left blank when the value string starts with "0".
 */
using UnityEngine;

public class RewardContainer : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh rewardAmount;
	[SerializeField] private tk2dSprite rewardSprite;
	[SerializeField] private tk2dTextMesh requiredThreshold;

	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	public void SetData(RewardDataModel rdm)
	{
		Debug.Log("the key descrip: "+rdm.keyDescription);
		Debug.Log("the key descrip: "+rdm.threshold);
		Debug.Log("the key descrip: "+rdm.value);
		if(requiredThreshold)
		{
			requiredThreshold.text = rdm.threshold.ToString();
		}
		
		// For example, "5" shows x5, while "0" or "05" leaves the amount empty.
		if(rdm.value.StartsWith("0"))
		{
			rewardAmount.text = string. Empty;
		}
		else 
		{
			rewardAmount.text = "x"+rdm.value;
		}
		
		
	}
}
