/*
 * Turns on the speed text background each time the level speed limiter reports a speed change.
 */
using UnityEngine;

public class SpeedText : MonoBehaviour
{
	[SerializeField]
	private LevelSpeedLimits speedLimiter;

	[SerializeField]
	private tk2dTextMesh speedText;

	[SerializeField]
	private GameObject speedTextBackground;

	private void Start()
	{
		speedLimiter.OnSpeedEventChanged += ShowSpeedText;
	}

	private void OnDestroy()
	{
		// Detaches the handler so the limiter stops calling this destroyed component.
		speedLimiter.OnSpeedEventChanged -= ShowSpeedText;
	}

	private void ShowSpeedText(float newSpeedRatio, float newLevelSpeed)
	{
		speedTextBackground.gameObject.SetActive(true);
	}
}
