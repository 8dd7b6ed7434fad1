/*
 * Shows a stat's value on each enable and does not follow later changes.
 */
using UnityEngine;




public class StatText : StatTextBase
{
	void OnEnable()
	{
		string displayText = string.Empty + StatHandler.GetStatValue(statName);
		UpdateText(displayText);
	}

}
