using UnityEngine;

/// <summary>
/// A thorn obstacle: once bounced on, its hazards are off until it is enabled again.
/// </summary>
public class ObstacleThornBehavior : MonoBehaviour
{
	public void Deactivate()
	{
		Collidable[] collidables = GetComponentsInChildren<Collidable>();
		for (int i = 0; i < collidables.Length; i++)
		{
			collidables[i].Active = false;
		}
	}
}
