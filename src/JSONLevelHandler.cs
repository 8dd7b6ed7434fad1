/*
 * Singleton holding JSON level data, thresholds, section definitions, and the current level and
 * section indices.
 */
using UnityEngine;

public class JSONLevelHandler : Singleton<JSONLevelHandler>
{
	protected JSONObject jsonObject;		
	protected JSONObject jsonLevels;
	protected JSONObject currentThresholds;

	protected JSONObject jsonSectionsDefinition;

	protected int currentLevelIndex;
	protected int currentSectionIndex;

	/// <summary>
	/// Protected, so only this class and derived types can construct it.
	/// </summary>
	protected JSONLevelHandler()
	{
	}
}
