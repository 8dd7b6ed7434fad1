using UnityEngine;

/// <summary>
/// A platform of the run. Its position is the middle of its top surface, the surface runners stand
/// on; width is in pixels. Left pieces have a wall on their left end, Right pieces on their right
/// end, Single platforms on both.
/// </summary>
public class RunnerPlatform : MonoBehaviour
{
	public enum PlatformType
	{
		Single,
		Left,
		Middle,
		Right
	}

	public PlatformType platformType = PlatformType.Single;
	public float width = LevelGenerator.PLATFORM_WIDTH;
	public bool floating;

	public float GetLeft()
	{
		return transform.position.x - width * 0.5f;
	}

	public float GetRight()
	{
		return transform.position.x + width * 0.5f;
	}

	/// <summary>
	/// The x that parts the platform's left half from its right half: callers tell from it which
	/// end's wall a runner meets.
	/// </summary>
	public float GetSizeX()
	{
		return transform.position.x;
	}

	public float GetBottom()
	{
		return transform.position.y;
	}

	public bool IsFloating()
	{
		return floating;
	}
}
