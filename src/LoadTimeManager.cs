using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Times scene transitions step by step, and nested loads between LoadTimeBegin and
/// LoadTimeFinish. The times go to Log.Info, which is compiled out unless DEVELOPMENT or UNITY_EDITOR
/// is defined (the .NET build here defines neither, so nothing is written) and then writes only when
/// Log.LevelsEnabled includes Info.
/// </summary>
public class LoadTimeManager : Singleton<LoadTimeManager>
{
	private string transition = string.Empty;
	private float transitionStart;
	private Stack<KeyValuePair<string, float>> loads = new Stack<KeyValuePair<string, float>>();

	public void SceneTransitionBegin(string name)
	{
		transition = name;
		transitionStart = Time.realtimeSinceStartup;
	}

	public void SceneTransitionUpdate(string step)
	{
		Log.Info("LoadTime: {0} / {1} at {2:0.000} s", transition, step, Time.realtimeSinceStartup - transitionStart);
	}

	public void LoadTimeBegin(string name)
	{
		loads.Push(new KeyValuePair<string, float>(name, Time.realtimeSinceStartup));
	}

	public void LoadTimeFinish()
	{
		if (loads.Count == 0)
		{
			return;
		}
		KeyValuePair<string, float> load = loads.Pop();
		Log.Info("LoadTime: {0} took {1:0.000} s", load.Key, Time.realtimeSinceStartup - load.Value);
	}
}
