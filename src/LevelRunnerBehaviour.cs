/*
 * Shows one level node on a map: a Spine animation picked by boss or regular type and by lock
 * state, a pulsing ring on the reached mission, the sequence number and the earned stars. Awake
 * builds the tween configs. Init then stores the data, fills the number text and calls SetState to
 * pick the resting animation. PlayUnlockAnim and SetLockAnim later switch the node to the unlock
 * transition or to the locked look.
 */
using UnityEngine;
using System.Collections.Generic;


public class LevelRunnerBehaviour : MonoBehaviour
{
	#region PUBLIC_DEF_VARS
	public string ID;
	
	public GameObject missionRing;
	public GameObject missionRingProgression;
	public tk2dTextMesh missionNumTextMesh;
	public List<GameObject> starIconList;
	public SkeletonAnimation spineAnim;
	
	public string bossLockedAnimName = "BossLocked";
	public string bossUnlockAnimName = "BossUnlock";
	public string bossUnlockedAnimName = "BossUnlocked";
	public string regularLockedAnimName = "RegularLocked";
	public string regularUnlockAnimName = "RegularUnlock";
	public string regularUnlockedAnimName = "RegularUnlocked";
	#endregion PUBLIC_DEF_VARS

	#region PRIVATE_DEF_VARS
	[SerializeField]
	private LevelManager.State _state;
	[SerializeField]
	private int _stars = 0;
	[SerializeField]
	private int _bossId = 0;
	[SerializeField]
	private int _seqNumber = 0;
	[SerializeField]
	private int _reachedMission = 0;
	
	private GoTweenConfig missionConfig;
	private GoTweenConfig starConfig;
	#endregion PRIVATE_DEF_VARS
	
	#region PRIVATE_MEMBER_FUNCS
	private void Awake()
	{
		// The ring scales to 1.25 and back; setIterations(-1) with PingPong repeats this without
		// end.
		missionConfig = new GoTweenConfig().setEaseType(GoEaseType.Linear)
											.addTweenProperty(new ScaleTweenProperty(Vector3.one * 1.25f, false))
											.setIterations(-1, GoLoopType.PingPong);
		
		// Each PulseStars round gives every star a short scale shake of 0.1.
		starConfig = new GoTweenConfig().setEaseType(GoEaseType.BounceIn)
										.shake(Vector3.one * 0.1f, GoShakeType.Scale, 1, true);
	}
	
	/// <summary>
	/// reachedMission is later compared with seqNumber to decide whether this node gets the ring.
	/// </summary>
	public void Init(string id, LevelManager.State state, int stars, int bossId, int seqNumber, int reachedMission)
	{
		ID = id;
		_state = state;
		_stars = stars;
		_bossId = bossId;
		_reachedMission = reachedMission;
		_seqNumber = seqNumber;
		
		if (_state == LevelManager.State.unlock)
		{
			if (missionNumTextMesh != null)
			{
				missionNumTextMesh.text = string.Empty + seqNumber;
				missionNumTextMesh.Commit();
			}
		}
		else
		{
			// Set while hidden too, so PlayUnlockAnim shows the right number.
			missionNumTextMesh.text = string.Empty + seqNumber;
			missionNumTextMesh.Commit();
			missionNumTextMesh.gameObject.SetActive(false);
		}
		
		SetState();
	}
	
	private void SetState()
	{
		// A bossId of 0 or less selects the regular animation names.
		if (_bossId > 0) // Boss mission
		{
			// States other than unlock and Lock leave the current animation in place.
			if (_state == LevelManager.State.unlock)
			{
				spineAnim.PlayAnimation(bossUnlockedAnimName, false, true);
			}
			else if (_state == LevelManager.State.Lock)
			{
				spineAnim.PlayAnimation(bossLockedAnimName, false, true);
			}
		}
		else // Regular mission
		{
			if (_state == LevelManager.State.unlock)
			{
				spineAnim.PlayAnimation(regularUnlockedAnimName, false, true);
			}
			else if (_state == LevelManager.State.Lock)
			{
				spineAnim.PlayAnimation(regularLockedAnimName, false, true);
			}
		}
		
		// Only the node whose sequence number equals the reached mission shows and pulses the
		// ring; for example, seqNumber 3 with reachedMission 3 gets it.
		if (_seqNumber == _reachedMission)
		{
			missionRing.SetActive(true);
			PulseRing();
		}
		else
		{
			missionRing.SetActive(false);
		}
		
		// Stars show in list order: with 2 stars and 3 icons, icons 0 and 1 show and icon 2 hides.
		for (int i = 0; i < starIconList.Count; i++)
		{
			starIconList[i].SetActive(i < _stars);
		}
	}
	
	private void PulseRing()
	{
		Go.to(missionRing.transform, 1.0f, missionConfig);
	}
	
	private void PulseStars()
	{
		for (int i = 0; i < starIconList.Count; i++)
		{
			starIconList[i].transform.localScale = Vector3.one * 0.8f;
			Go.to(starIconList[i].transform, 1.0f, starConfig);
		}
		// Reschedules itself after a random 5 to 10 seconds, so one call starts a repeating loop.
		Invoke("PulseStars", 5.0f + Random.value * 5.0f);
	}
	
	/// <summary>
	/// Shows the ring, the progression ring and the number that Init hid, then plays the unlock
	/// transition for the node's type.
	/// </summary>
	public void PlayUnlockAnim()
	{
		missionRing.SetActive(true);
		missionRingProgression.SetActive(true);
		missionNumTextMesh.gameObject.SetActive(true);
		
		if (_bossId > 0)
		{
			spineAnim.PlayAnimation(bossUnlockAnimName, false, true);
		}
		else
		{
			spineAnim.PlayAnimation(regularUnlockAnimName, false, true);
		}
	}
	
	/// <summary>
	/// Hides the ring and the number and plays the locked animation; missionRingProgression keeps
	/// whatever state it had.
	/// </summary>
	public void SetLockAnim()
	{
		missionRing.SetActive(false);
		missionNumTextMesh.gameObject.SetActive(false);
		
		if (_bossId > 0)
		{
			spineAnim.PlayAnimation(bossLockedAnimName, false, true);
		}
		else
		{
			spineAnim.PlayAnimation(regularLockedAnimName, false, true);
		}
	}
	#endregion PRIVATE_MEMBER_FUNCS
}
