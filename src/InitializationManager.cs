using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the game from the chosen server to the map: the content database on disk, the
/// session, then the map scene. Others wait for a state through ExecuteOnState.
/// </summary>
public class InitializationManager : Singleton<InitializationManager>
{
	/// <summary>
	/// In the order they are reached.
	/// </summary>
	public enum State
	{
		None,
		Init,
		Connecting,
		Connected,
		OnlineReady
	}

	public enum StartupStep
	{
		Init,
		UpdateDataModel,
		Connected,
		OnlineReady
	}

	/// <summary>
	/// Identity of the content database now on disk (null and 0 when there is none).
	/// </summary>
	public string dataModelHash;
	public int dataModelVersion;

	private State state = State.None;
	private List<KeyValuePair<State, Action>> waiting = new List<KeyValuePair<State, Action>>();

	/// <summary>
	/// Runs action at once if the state was reached, else when it is.
	/// </summary>
	public void ExecuteOnState(State when, Action action)
	{
		if (state >= when)
		{
			action();
		}
		else
		{
			waiting.Add(new KeyValuePair<State, Action>(when, action));
		}
	}

	private void SetState(State newState)
	{
		state = newState;
		List<KeyValuePair<State, Action>> ready = waiting.FindAll(delegate(KeyValuePair<State, Action> w) { return w.Key <= newState; });
		waiting.RemoveAll(delegate(KeyValuePair<State, Action> w) { return w.Key <= newState; });
		foreach (KeyValuePair<State, Action> w in ready)
		{
			w.Value();
		}
	}

	public void StartOrchestrator()
	{
		if (state != State.None)
		{
			return;
		}
		StartCoroutine(Orchestrate());
	}

	private IEnumerator Orchestrate()
	{
		SetState(State.Init);
		Reporting.StartupFunnelEvent(StartupStep.Init);
		yield return StartCoroutine(DataModelConnect());

		SessionManager session = Singleton<SessionManager>.instance;
		SetState(State.Connecting);
		session.Init();
		while (session.connectedState != SessionManager.ConnectedState.Connected)
		{
			yield return null;
		}
		SetState(State.Connected);
		Reporting.StartupFunnelEvent(StartupStep.Connected);

		SetState(State.OnlineReady);
		Reporting.StartupFunnelEvent(StartupStep.OnlineReady);
		LoadingManager.LoadMap();
	}

	/// <summary>
	/// Connects DMAccessManager to the content database on disk and reads its version and hash.
	/// </summary>
	public IEnumerator DataModelConnect()
	{
		ConnectDataModel connected;
		AccessBase.Error error = DMAccessManager.instance.Connect(DataModelFile.path, out connected);
		if (error == null)
		{
			error = DMAccessManager.instance.CacheRequiredTables();
		}
		if (connected == null)
		{
			dataModelHash = null;
			dataModelVersion = 0;
		}
		else
		{
			dataModelHash = connected.hash;
			dataModelVersion = connected.version;
		}
		if (error != null)
		{
			Log.Warning("InitializationManager.DataModelConnect: {0}", error.description);
		}
		yield break;
	}
}
