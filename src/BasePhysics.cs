using UnityEngine;

public class BasePhysics : MonoBehaviour 
{
	protected float velocityY = 0;
	protected float GRAVITY = -3300f;

	/// <summary>
	/// True when either end of the player lies strictly inside the platform's span. Touching an
	/// edge exactly does not count, and a null platform gives false.
	/// </summary>
	protected static bool DoesPlayerXOverlapWithPlatform(float playerRight, float playerLeft, RunnerPlatform platform, Vector3 position)
	{
		bool isOnPlatform = false;

        if (platform)
        {
            float leftmost = platform.GetLeft();
            float rightmost = platform.GetRight();

            // right end of player lies within the platform, or left end of player lies within the platform
            isOnPlatform =
            	(playerRight > leftmost && playerRight < rightmost) ||
                (playerLeft > leftmost && playerLeft < rightmost);
        }

        return isOnPlatform;
    }

}
