/*
 * Holds one level's ID, score, max score and progress state, all set by Init. It also defines the
 * State and LevelEvent values that the level icon behaviours use. The getters return the stored
 * values unchanged.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public enum State { Lock, unlock, CurrentPosition, Complete, CompletePerfect };
    public enum LevelEvent { OnUnlock, OnTouch, OnRelease, OnCurrentLevel, OnPerfect, OnComplete, OnNoComplete };

	string ID;
	int LevelScore;
	int LevelMaxScore;
    State LevelState;
    public bool _isLevelUnlock = true;

	public string GetLevelID()
	{
		return ID;
	}

	public int GetLevelScore()
	{
		return LevelScore;
	}

	public int GetLevelMaxScore()
	{
		return LevelMaxScore;
	}

	public State GetLevelState()
	{
		return LevelState;
	}

    //Called from hardcoded levels to tell this levelManager that it is unlocked (this component was added in code, so we needed a link)
    public void SetLevelUnlock(bool isUnlock)
    {
        _isLevelUnlock = isUnlock;
    }

    public bool GetIsLevelUnlock()
    {
        // Reports every level as unlocked when the configured server is one of two hardcoded
        // addresses. Otherwise it returns the flag set by SetLevelUnlock, which is true by
        // default.
        string serverDev = AppConfig.ServerDev;
        if (serverDev == "http://dev-server.example" || serverDev == "http://qa-server.example") {
            return true;
        }
        return _isLevelUnlock;
    }
	
	public void Init(string id, int score, int state, int lvlNum, int lvlMaxScore)
	{
		ID = id;
		LevelScore = score;
		LevelMaxScore = lvlMaxScore;
		LevelState = SetLevelState(state);
	}
	
	/// <summary>
	/// Maps the stored int to State in declaration order, from 0 for Lock to 4 for CompletePerfect;
	/// any other value, such as 7 or -1, stays Lock.
	/// </summary>
	private State SetLevelState(int state)
	{
		State newState = State.Lock;
		switch (state)
		{
			case 0: newState = State.Lock; 
				break;
			case 1: newState = State.unlock; 
				break;
			case 2: newState = State.CurrentPosition; 
				break;
			case 3: newState = State.Complete; 
				break;
			case 4: newState = State.CompletePerfect;
				break;
		}
		return newState;
	}
}
