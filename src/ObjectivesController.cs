/*
 * Stores an objective's current and required counts and redraws them as text like "3/10" each time
 * either one is set.
 */
using UnityEngine;

/// <summary>
/// Shows a mission objective's progress as "current/required".
/// </summary>
public class ObjectivesController : MonoBehaviour
{
	public enum ObjectiveType
	{
		BlueMushrooms
	}

	[SerializeField]
	private tk2dTextMesh valueText;

	private int currentValue;
	private int requiredValue;

	public ObjectiveType Type { get; set; }

	public int CurrentValue
	{
		get { return currentValue; }
		set { currentValue = value; ShowValue(); }
	}

	public int RequiredValue
	{
		get { return requiredValue; }
		set { requiredValue = value; ShowValue(); }
	}

	private void ShowValue()
	{
		// Without a text mesh the counts are still stored, just not shown.
		if (valueText)
		{
			valueText.text = currentValue + "/" + requiredValue;
			valueText.Commit();
		}
	}
}
