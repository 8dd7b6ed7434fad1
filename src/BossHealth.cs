using UnityEngine;

public class BossHealth : MonoBehaviour {

	[SerializeField]
	private tk2dSlicedSprite health;
	
	private float maxHealthScale;
	
	private float minHealthScale;
	
	[SerializeField]
	private float bossStartingHealth;
	
	[SerializeField]
	private Boss boss;
	
	// Use this for initialization
	void Start () {
		if(health){
			// use the dimensions to scale the bar down, instead of the actual scale of the object because the scale may have a border attached to it 
			minHealthScale = 40.0f;
			maxHealthScale = health.dimensions.y;
		}

		if(boss){ // Assignment is now done in boss 
			// Get the health of the boss that is currently attached to this script/game object and set the starting health value based on that
			bossStartingHealth = boss.GetHealth();
			// OnEnable has already subscribed when the boss was assigned in the inspector.
			boss.BossSendHealthEvent -= OnLoseHealth;
			boss.BossSendHealthEvent += OnLoseHealth;
		}
	}
	
	public void SetBoss(Boss b){
		boss = b;
	}
	
	private void OnDestroy(){
		if(boss){
			boss.BossSendHealthEvent -= OnLoseHealth;
		}
	}
	
	private void OnEnable(){
		if(boss){
			boss.BossSendHealthEvent += OnLoseHealth;
		}
	}
	
	private void OnDisable(){
		if(boss){
			boss.BossSendHealthEvent -= OnLoseHealth;
		}
	}
	
	// Receives the current health of the boss and resizes the healthbar relative to the maximum health 
	public void OnLoseHealth(float bossCurrentHealth){
		
		// Max health is re-read on every update because SetId may change it after Start.
		bossStartingHealth = boss.GetMaxHealth(); 
		
		float decimalHealthToLose = bossCurrentHealth / bossStartingHealth;
		// Changing the Y value proportional to the damage and the full size of the healthbar 
		health.dimensions = new Vector2(health.dimensions.x, decimalHealthToLose * (maxHealthScale - minHealthScale) + minHealthScale);
		
		if(bossCurrentHealth <= 0){
			// Hides the parent container, which holds the whole bar.
			transform.parent.gameObject.SetActive(false);
		}
	}

}
