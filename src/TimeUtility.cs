using UnityEngine;

/// <summary>
/// The server's clock in milliseconds: the last server_ts given, moved on by the game's real time
/// since then. Before any server time is known it reads the machine's UTC clock.
/// </summary>
public class TimeUtility
{
	private static long serverTime = -1;
	private static float setAtRealtime;

	public static long ServerTs
	{
		get
		{
			if (serverTime < 0)
			{
				return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			}
			return serverTime + (long)(Mathf.Max(0f, Time.realtimeSinceStartup - setAtRealtime) * 1000f);
		}
	}

	public static void SetServerTime(long serverTs)
	{
		serverTime = serverTs;
		setAtRealtime = Time.realtimeSinceStartup;
	}
}
