/*
 * Ends the app: logs a handled exception carrying the reason through CrittercismUtil, asks Unity
 * to quit, disposes each process thread object, then kills the current process.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public static class QuitUtility
{
	public static void Quit()
	{
		Quit("Unknown");
	}

	public static void Quit(string msg)
	{
		Exception e = new Exception("QuitUtility.Quit: " + msg);
		CrittercismUtil.LogHandledException(e);

		Application.Quit();

		System.Diagnostics.ProcessThreadCollection threads = Process.GetCurrentProcess().Threads;
		foreach (ProcessThread item in threads)
		{
			item.Dispose();
		}

		Process.GetCurrentProcess().Kill();
	}
}
