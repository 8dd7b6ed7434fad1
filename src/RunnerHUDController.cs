/*
 * Runs the in-run HUD. It sizes a mission progress bar from a clamped 0–1 progress value, and
 * pausing hides the pause button, shows the pause menu and enables a blur effect. Unpausing
 * reverses all three.
 */
using UnityEngine;

public class RunnerHUDController : MonoBehaviour
{
	public enum ObjectiveType
	{
		Unspecified,
		Points,
		BlueCrystal
	}
	
	/// <summary>
	/// Indexed by ObjectiveType's numeric value, so entries must stay in enum order. Unspecified
	/// maps to the empty string.
	/// </summary>
	static string[] ObjectiveIconSprite =
	{
		string.Empty,
		"Points_Icon",
		"BCrys_Icon"
	};
	
	public ObjectivesController objectives;
	public StarsController stars;
	public tk2dSlicedSprite missionProgressBar;
	public int missionProgressBarMaxLength = 100;
	public int missionProgressBarMinLength;
	public GameObject pauseButton;
	public GameObject pauseMenu;
	public DarkenAndBlur testDarkenAndBlur;
	/// <summary>
	/// The -1 values lie outside the clamped range and outside any length reachable with
	/// non-negative bar lengths, so the first assignment always resizes the bar.
	/// </summary>
	float missionProgress = -1.0f;
	float missionProgressBarLength = -1.0f;
	
	public float MissionProgress
	{
		get
		{
			return missionProgress;
		}
		set
		{
			missionProgress = Mathf.Clamp(value, 0.0f, 1.0f);
			
			// Example: with min 0, max 100 and a value of 0.35, the length is 35. A value of 1.4
			// is clamped to 1, giving 100.
			var newLength = Mathf.Lerp(missionProgressBarMinLength, missionProgressBarMaxLength, missionProgress);
			
			// The sprite's dimensions are left alone when the length has not changed.
			if(missionProgressBarLength != newLength)
			{
				missionProgressBarLength = newLength;
				
				// The dimensions are read, modified and assigned back as a whole, so only the
				// width changes.
				var newDimensions = missionProgressBar.dimensions;
				newDimensions.x = missionProgressBarLength;
				missionProgressBar.dimensions = newDimensions;
			}
		}
	}
	
	#region Unity Lifecycle
	
	void Start()
	{
		pauseMenu.SetActive(false);
	}
	
	void Update() {}
	
	void Pause()
	{
		testDarkenAndBlur.enabled = true;
		pauseButton.SetActive(false);
		pauseMenu.SetActive(true);
	}
	
	void Unpause()
	{
		testDarkenAndBlur.enabled = false;
		pauseButton.SetActive(true);
		pauseMenu.SetActive(false);
	}
	
	void Home() {}
	
	#endregion
	
	#region Unity Editor
	
	#region Unity Editor Testing Hack
	
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT")]
	private void Test()
	{
		objectives.Type = ObjectivesController.ObjectiveType.BlueMushrooms;
		objectives.CurrentValue = 1;
		objectives.RequiredValue = 5;
		
		stars.Complete = 2;
		
		MissionProgress = 0;
	}
	
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT")]
	private void TestMissionProgress()
	{
		// Adds 0.02 per second of game time, so calling this every frame fills the bar in about 50
		// seconds.
		MissionProgress += Time.deltaTime * 2 / 100f;
	}
	#endregion
	
	#endregion
}
