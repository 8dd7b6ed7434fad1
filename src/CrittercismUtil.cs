using System;

/// <summary>
/// Handled exceptions reported for later reading: here, the error log.
/// </summary>
public class CrittercismUtil
{
	public static void LogHandledException(Exception e)
	{
		Log.Error("Handled exception: {0}", e);
	}
}
