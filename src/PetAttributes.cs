/*
 * Holds a pet's score and flying-star multipliers, faction and rarity, copied from a creature data
 * model in SetAttributes. From rarity and faction it builds the looping glow animation name. The
 * faction also sets the projectile and impact animation suffixes, a color and the name of a stat
 * to track. Awake creates the glow child, SetAttributes starts it through StartGlowing, and
 * UpdateGlow works only after StartGlowing has stored the glow transform.
 */
using UnityEngine;
using Holoville.HOTween;
public class PetAttributes : MonoBehaviour
{
	[SerializeField]
	private float flyingStarMultiplier;
	[SerializeField]
	private float scoreMultiplierAttribute;
	[SerializeField]
	private CreatureFaction creatureFaction;
	[SerializeField]
	public SkeletonAnimation			glowAnimation;
	
	private Transform				_glowAnimTransform;

	private string petRarity;
	
	[SerializeField]
	private	GameObject				petGlowingPrefab;
	
	private string					glowAnimationName;
	public string					projectileAnimationName;
	public string					impactAnimationName;
	public Color					factionColor;
	private string					colorString;
	
	private float scale = 0.5f; //this is a little bigger than the standard size for pet upsize abilities
	public GoTweenConfig 			scaleConfig;
	
	private string					statNameToTrack = null;
	
	//used for achievements, to keep track of which coins caused damage
	//1 is red
	//2 is blue
	//3 is green
	[SerializeField]
	private int						damageSource			= 1;

	// Starmax bonus
	public static float GetTimeBonusInSeconds(int time)
	{
		// A time of 25 gives 2.5 seconds.
		return time / 10.0f;
	}
	
	// Scoremax bonus
	public static float GetScoreBonusPercent(float score)
	{
		// A score of 50 gives 0.5.
		return score / 100.0f;
	}

	void Awake()
	{
		// Builds a linear tween config toward a uniform 0.5 scale; this class does not run it.
		scaleConfig = new GoTweenConfig().setEaseType(GoEaseType.Linear).addTweenProperty(new ScaleTweenProperty(Vector3.one * scale));
		
		GameObject petGlow = Instantiate(petGlowingPrefab) as GameObject;
		
		petGlow.transform.parent = transform; // add it to pet object
		petGlow.transform.localPosition = Vector3.zero;
		// The glow child takes 0.4 of the prefab's own scale, centered on the pet.
		petGlow.transform.localScale *= 0.4f;
		
		glowAnimation = petGlow.GetComponent<SkeletonAnimation>();
		
		
		
	}
	void Start ()
	{
		// Raises only the value present at Start to 1; a later SetAttributes assigns the data
		// model value as given.
		if(scoreMultiplierAttribute < 1f)
		{
			scoreMultiplierAttribute = 1;
		}
	}

	public void SetAttributes(CreatureDataModel dataModel)
	{
		if(dataModel != null)
		{
			CreatureFaction faction = new CreatureFaction((CreatureFaction.Type)dataModel.faction);
			creatureFaction = faction;
			flyingStarMultiplier = dataModel.flyingCoinBonus;
			scoreMultiplierAttribute = dataModel.scoreMultiplier;
			glowAnimationName = string.Empty;
			
			// An unrecognized rarity key leaves the glow name empty and petRarity unchanged, so
			// the glow name becomes just the faction string.
			switch(dataModel.keyRarity)
			{
				case "metadata_creature_rarity_common":
					glowAnimationName = "Common";
					petRarity = glowAnimationName;
					break;
				case "metadata_creature_rarity_rare":
					glowAnimationName = "Rare";
					petRarity = glowAnimationName;
					break;
				case "metadata_creature_rarity_superrare":
					glowAnimationName = "SuperRare";
					petRarity = glowAnimationName;
					break;
			}
			
			// For example "Rare" followed by the faction's string.
			glowAnimationName += faction.FactionToString();
			
			projectileAnimationName = "Projectile";
			impactAnimationName = "Impact";
			
			// Any other faction type keeps "Projectile" and "Impact" without a suffix and leaves
			// the color, color string and stat name as they were.
			switch(creatureFaction.type)
			{
			case CreatureFaction.Type.Blue:
				colorString = "Blue";
				projectileAnimationName += colorString;
				impactAnimationName += colorString;
				factionColor = new Color(0f, 0f, 1f);
				statNameToTrack = "RunnerStatLastBlueGhostCoinValue";
				break;
			case CreatureFaction.Type.Red:
				colorString = "Red";
				projectileAnimationName += colorString;
				impactAnimationName += colorString;
				factionColor = new Color(1f, 0f, 0f);
				statNameToTrack = "RunnerStatLastRedGhostCoinValue";
				break;
			case CreatureFaction.Type.Green:
				colorString = "Green";
				projectileAnimationName += colorString;
				impactAnimationName += colorString;
				factionColor = new Color(0f, 1f, 0f);
				statNameToTrack = "RunnerStatLastGreenGhostCoinValue";
				break;
			}
			
			StartGlowing();
		}
	}
	
	public float GetScoreMultiplier()
	{
		return scoreMultiplierAttribute;
	}
	
	public float GetFlyingStarBonusMultiplier()
	{
		return flyingStarMultiplier;
	}
	
	public CreatureFaction GetFaction()
	{
		return creatureFaction;
	}
	
	public string GetPetRarity()
	{
		return petRarity;
	}
	
	public string GetPetColorAsString()
	{
		return colorString;
	}
	
	public string GetStatNameToTrack()
	{
		return statNameToTrack;
	}
	
	public int GetDamageSourceNumber()
	{
		return damageSource;
	}
	
	public void UpdateGlow (float glowSize)
	{
		// Needs StartGlowing to have run first, since that sets _glowAnimTransform.
		_glowAnimTransform.localScale = new Vector3(glowSize, glowSize, glowSize);
	}
	
	public void StartGlowing ()
	{
		glowAnimation.enabled = true;
		// Loops the rarity-and-faction glow until another animation replaces it.
		glowAnimation.PlayAnimation(glowAnimationName,true);
		_glowAnimTransform = glowAnimation.transform;
	}
	
	public void ScaleGlow()
	{
		
	}
}
