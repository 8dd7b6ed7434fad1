using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Frees what the last scene left behind before a run starts.
/// </summary>
public class MemoryCleanupManager : Singleton<MemoryCleanupManager>
{
	public IEnumerator MemoryCleanup()
	{
		yield return Resources.UnloadUnusedAssets();
		GC.Collect();
		GC.WaitForPendingFinalizers();
		yield return null;
	}
}
