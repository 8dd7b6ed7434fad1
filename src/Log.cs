using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// Logger class, which allows to log message of various level to console. Supports four log levels:
/// <li>Debug</li>
/// <li>Info</li>
/// <li>Warning</li>
/// <li>Error</li>.
/// <br />When you log message, you should specify level, message, which should passed to console and optional parameters that are used to format message.
/// </summary>
public static class Log
{
    /// <summary>
    /// Each level is a single bit, so levels can be OR-ed into a mask such as ALL or LevelsEnabled.
    /// </summary>
    public enum Level
    {
        Debug =		0x1,
        Info =		0x2,
        Warning =	0x4,
        Error =		0x8
    };
    
	public static Level ALL =				Level.Debug | Level.Info | Level.Warning | Level.Error;
	/// <summary>
	/// By default only warnings and errors are written; assign ALL to also see debug and info
	/// output.
	/// </summary>
	public static Level LevelsEnabled =				Level.Warning | Level.Error;
  
	/// <summary>
	/// Debug and Info calls, including their argument evaluation, are compiled out unless
	/// DEVELOPMENT or UNITY_EDITOR is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEVELOPMENT")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Debug(string message, params object[] args)
	{
		Write(Level.Debug, message, args);
	}
    
    [System.Diagnostics.Conditional("DEVELOPMENT")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Info(string message, params object[] args)
    {
        Write(Level.Info, message, args);
    }

    public static void Warning(string message, params object[] args)
    {
        Write(Level.Warning, message, args);
    }

    public static void Error(string message, params object[] args)
    {
        Write(Level.Error, message, args);
    }

    static private void Write(Level level, string message, object[] args)
    {
		// A message is written only when its level's bit is set in LevelsEnabled.
		if ((level & LevelsEnabled) != level)
		{
			return;
		}
		
        // Formatting runs only when args are given, so a message containing braces but no args is
        // logged unchanged.
        if (args != null && args.Length > 0)
        {
            message = string.Format(message, args);
        }
        
		string thread = (!string.IsNullOrEmpty(Thread.CurrentThread.Name)) ? (Thread.CurrentThread.Name) : (Thread.CurrentThread.ManagedThreadId.ToString());
		// Only seconds and milliseconds of UTC are stamped, e.g. "07,250  [Warning][1]  text".
		message = DateTime.UtcNow.ToString("ss,fff") + "  [" + level.ToString() + "][" + thread + "]  " + message;
        
        switch (level)
        {
            case Level.Debug:
                UnityEngine.Debug.Log(message);
                break;
            case Level.Info:
                UnityEngine.Debug.Log(message);
                break;
            case Level.Warning:
                UnityEngine.Debug.LogWarning(message);
                break;
            case Level.Error:
                UnityEngine.Debug.LogError(message);
                break;
        }
    }
}
