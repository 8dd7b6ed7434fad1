using UnityEngine;

public class BossDamageIndicator : MonoBehaviour {

	[SerializeField]
	private Boss boss;
	
	[SerializeField]
	private tk2dTextMesh damageDisplay;
	
	[SerializeField]
	private Color color;
	
	[SerializeField]
	private int damageSourceToTrack;

	// Scale of the displayed damage font, changed by the rarity of the hit
	[SerializeField]
	private Vector3 fontScale = new Vector3(1,1,1);

	// Waits for the damage event to be called before showing the indicator
	private void Start(){
		if(boss){ 
			boss.BossTakeDamageEvent += OnLoseHealth;
			// Hidden until the first hit from the tracked source.
			gameObject.SetActive(false);
		}
	}
	
	private void OnDestroy(){
		if(boss){
			boss.BossTakeDamageEvent -= OnLoseHealth;
		}
	}

	// Called when the boss takes damage
	private void OnLoseHealth(int damageTaken, int source, string fontColor, string rarity){
		
		// Only damage from the tracked source is shown, with its number, size and color
		if(damageSourceToTrack == source){
			gameObject.SetActive(true);
			damageDisplay.text= "-"+ damageTaken;
			damageDisplay.scale = DetermineTextSize(rarity);
			damageDisplay.color = DetermineTextColor(fontColor);
		}
	}
	
	/// <summary>
	/// Unknown rarities fall back to scale 1.
	/// </summary>
	private Vector3 DetermineTextSize(string rarity){
			
		switch(rarity){
			case "Common":
				fontScale = Vector3.one * 1.0f;
				break;
				
			case "Rare":
				fontScale = Vector3.one * 1.5f;
				break;
				
			case "SuperRare":
				fontScale = Vector3.one * 2.0f;
				break;
				
			default:
				fontScale = Vector3.one;
				break;
		}

		return fontScale;
	}

	// Converts the font color name into a Color value for the font 
	private Color DetermineTextColor(string fontColor){
		
		switch(fontColor){
			case "Blue": 
				color = new Color(0f,0.753f,(1f), 1.0f);
				break;
				
			case "Red":
				color = new Color(0.976f,0.302f,0.302f, 1.0f);
				break;
				
			case "Green":
				color = new Color(0.059f,0.992f,0.18f, 1.0f);
				break;
			case "White":
				color = new Color(1.0f,1.0f,1.0f,1.0f);
				break;
				
			// Unknown color names fall back to white.
			default:
				color = new Color(1.0f,1.0f,1.0f,1.0f);
				break;
		}
		return color;
	}

	
}
