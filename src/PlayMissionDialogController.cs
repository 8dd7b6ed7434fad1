/*
 * Drives a pre-mission dialog that switches between a team panel and a current-deck panel,
 * starting on the team panel. The level number, stars, objectives, score boosts and ability slots
 * are inspector references that the Test method fills with sample values.
 */
using UnityEngine;

public class PlayMissionDialogController : MonoBehaviour
{
	public AlignChildren levelNumberAlignment;
	public tk2dTextMesh levelNumberText;
	public StarsController stars;
	public ObjectivesController objectives;

	public GameObject yourTeam;
	
	public GameObject playerAnchor;
	public GameObject mountAnchor;
	public GameObject[] petAnchor;

	public GameObject currentDeck;
	
	public AbilityItem[] abilityItems;
	
	public ScoreBoostItem scoreBoostCoin;
	public ScoreBoostItem scoreBoostRuby;
	public ScoreBoostItem scoreBoostSapphire;
	public ScoreBoostItem scoreBoostEmerald;
	
	void Start()
	{
		ShowYourTeam();
	}
	
	void Play() {}
	
	void Close() {}
	
	/// <summary>
	/// The two panels are kept mutually exclusive: each switch method turns one on and the other
	/// off.
	/// </summary>
	void ShowCurrentDeck()
	{
		yourTeam.SetActive(false);
		currentDeck.SetActive(true);
	}
	
	void ShowYourTeam()
	{
		yourTeam.SetActive(true);
		currentDeck.SetActive(false);
	}
	
	void AddEnergy() {}
	
	#region Unity Editor Testing Hack
	
	/// <summary>
	/// A call to a method with two Conditional attributes is compiled in when either symbol is
	/// defined, and is removed only when neither is.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT")]
	private void Test()
	{
		levelNumberText.text = "31";
		// Changing the text can change its width, so the parent alignment is told to lay out
		// again.
		levelNumberAlignment.SetNeedsUpdateLayout();
		
		stars.Complete = 1;
		
		objectives.Type = ObjectivesController.ObjectiveType.BlueMushrooms;
		objectives.RequiredValue = 100000;
		
		scoreBoostCoin.Configure(ScoreBoostItem.ItemType.Coin, 0);
		scoreBoostRuby.Configure(ScoreBoostItem.ItemType.Ruby, 0);
		scoreBoostSapphire.Configure(ScoreBoostItem.ItemType.Sapphire, 0);
		scoreBoostEmerald.Configure(ScoreBoostItem.ItemType.Emerald, 0);
		
		// Writes slots 0 to 3 with no length check, so abilityItems must hold at least four items
		// or an IndexOutOfRangeException is thrown.
		abilityItems[0].Configure(AbilityItem.ItemType.Invincible, 5);
		abilityItems[1].Configure(AbilityItem.ItemType.Fever, 15);
		abilityItems[2].Configure(AbilityItem.ItemType.Warp, 3);
		abilityItems[3].Configure(AbilityItem.ItemType.None, 0);
	}
	#endregion
}
