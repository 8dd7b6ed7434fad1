/*
 * Owns Time.timeScale during a run. Escape toggles pause at scale 0; otherwise the scale is the
 * default scale times a multiplier. Player mount and fever events and the mission end event set
 * that multiplier, and each change is applied at once through SetActiveTimeScale.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
	[SerializeField]
	private GameObject pauseDialog;

	private float defaultTimeScale;

	private PlayerComponent player;

	private float timeScaleMult = 1f;

	private void Awake()
	{
		Time.timeScale = 1f;
		// Needs an object tagged Player with a PlayerComponent when this wakes. The static mission
		// event is unsubscribed in OnDestroy so it stops reaching this object.
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerComponent>();
		player.MountAddedEvent += DetermineMountPhysicsAdjustment;
		player.FeverStartedEvent += FeverStarted;
		player.FeverEndedEvent += FeverEnded;
		MissionManager.MissionEndEvent += ResetTimeScale;
	}

	private void Start()
	{
		// Read after Awake forced the scale to 1, so this is 1 unless something changed it in
		// between.
		defaultTimeScale = Time.timeScale;
		if (pauseDialog)
		{
			pauseDialog.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		player.MountAddedEvent -= DetermineMountPhysicsAdjustment;
		player.FeverStartedEvent -= FeverStarted;
		player.FeverEndedEvent -= FeverEnded;
		MissionManager.MissionEndEvent -= ResetTimeScale;
	}

	private void OnPause()
	{
		Jukebox.PlaySFX("sfx_button");
		Time.timeScale = 0f;
		if (pauseDialog)
		{
			pauseDialog.SetActive(true);
		}
	}

	private void SetActiveTimeScale()
	{
		Time.timeScale = defaultTimeScale * timeScaleMult;
	}

	private void OnUnPause()
	{
		Jukebox.PlaySFX("sfx_button");
		SetActiveTimeScale();
		if (pauseDialog)
		{
			pauseDialog.SetActive(false);
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Any code that sets the scale to 0 makes the next Escape count as an unpause.
			if (Time.timeScale == 0f)
			{
				OnUnPause();
			}
			else
			{
				OnPause();
			}
		}
	}

	private void FeverStarted(float desiredSpeed)
	{
		// Fever clears any mount slowdown until FeverEnded recomputes it.
		timeScaleMult = 1f;
		SetActiveTimeScale();
	}

	private void FeverEnded(float desiredSpeed)
	{
		DetermineMountPhysicsAdjustment();
	}

	private void DetermineMountPhysicsAdjustment()
	{
		if (player.GetMountSlowTimeAmount() > 0f)
		{
			// The slow amount is a percentage, so 25 gives 0.75. A zero amount runs at full speed.
			timeScaleMult = (100f - player.GetMountSlowTimeAmount()) / 100f;
		}
		else
		{
			timeScaleMult = 1f;
		}
		SetActiveTimeScale();
	}

	private void ResetTimeScale(float progress, int threshold)
	{
		timeScaleMult = 1f;
		SetActiveTimeScale();
	}
}
