/*
 * Shows the player's current points in a tk2d text mesh each frame. It finds the scene's
 * PlayerComponent at Start and passes that player's total multiplier to PlayerPoints once the
 * player initializes. Disabling the display stops the points from counting.
 */
using UnityEngine;

public class PointsDisplay : MonoBehaviour 
{
	private tk2dTextMesh textMesh;
	private PlayerPoints playerPoints;
	private PlayerComponent player;
	
	void Start () 
	{
		textMesh = GetComponent<tk2dTextMesh>();
		player = (PlayerComponent)FindObjectOfType(typeof(PlayerComponent));
		player.PlayerInitializedEvent += OnPlayerInitialized;		
		playerPoints = player.GetComponent<PlayerPoints>();
	}

	void OnDisable()
	{
		if (playerPoints != null) {
			// PlayerPoints has no call that resumes counting, so disabling this display freezes
			// the score for good.
			playerPoints.StopCounting();
		}
	}

	void Update () 
	{
		if (playerPoints)
		{
			textMesh.text = playerPoints.GetPoints().ToString();
		}
	}
	
	void OnPlayerInitialized()
	{
		playerPoints.SetMultiplier(player.GetTotalMultiplier());
	}
}
