using UnityEngine;

/// <summary>
/// Moves its object along a direction at a speed in units per second; a level speed update sets
/// the speed to the level's speed plus speedOverLevel.
/// </summary>
public class LinearMove : MonoBehaviour
{
	[SerializeField]
	private Vector3 direction = Vector3.left;
	[SerializeField]
	private float speedOverLevel = 300f;
	private float speed;

	public void SetSpeed(float newSpeed)
	{
		speed = newSpeed;
	}

	public void OnLevelSpeedUpdated(float levelSpeed)
	{
		speed = levelSpeed + speedOverLevel;
	}

	void Update()
	{
		transform.position += direction * (speed * Time.deltaTime);
	}
}
