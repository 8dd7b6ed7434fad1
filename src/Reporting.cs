using UnityEngine;

/// <summary>
/// Startup funnel: each startup step reached goes to the log.
/// </summary>
public class Reporting
{
	public static void StartupFunnelEvent(InitializationManager.StartupStep step)
	{
		Debug.Log("Startup: " + step);
	}
}
