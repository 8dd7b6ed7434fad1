/*
 * Runs one boss: it holds its health, raises damage, health, low-health and death events, and
 * drives the death sequence. Damage enters through DealDamage, which lowers health, raises events
 * and calls CheckHealth. At zero health the boss stops shooting, and timed Invoke calls then run
 * KillBoss, RepoolBoss and ReleaseWarpPowerUp in turn. Awake creates the death animator and Start
 * parents it under the animation controller, so both must run before KillBoss. SetId loads health
 * and coin amounts for the given id, and the player's fever events hide the boss and stop its gun
 * until fever ends.
 */
using UnityEngine;

public class Boss : MonoBehaviour {
	public Vector3 v3GroundJumpVelocity;
	public Vector3 v3AirJumpVelocity;

	bool bDoGroundJump;
	bool bDoAirJump;
	[SerializeField]
	private string playerProjectileTag;
	
	private int bossId;
	
	private BossAnimController animController;
	private BossBasePhysics bossPhysics;
	private ShootProjectile gun;
	
	private PlayerComponent player;
	
	public System.Action BossDeathEvent;
	public System.Action BossDeathAnimationCompleteEvent;
	/// <summary>
	/// Arguments are damage, source, font color name and rarity; BossDamageIndicator reads them in
	/// that order.
	/// </summary>
	public System.Action<int, int, string, string> BossTakeDamageEvent;
	/// <summary>
	/// Carries the current health as a float; BossHealth resizes its bar from it and GetMaxHealth.
	/// </summary>
	public System.Action<float> BossSendHealthEvent;
	public System.Action BossLowHealthEvent;
	
	private bool lowHealthEventSent = false;
	
	[SerializeField]
	private CoinReleaseEffect coinRelease;
	
	[SerializeField]
	private int bossHealth = 1;
	
	/// <summary>
	/// Lowered by PreDamageBoss apart from bossHealth, so callers can read what health will be
	/// before the hit lands; SetId resets it.
	/// </summary>
	private int bossPreHitHealth = 1;

	/// <summary>
	/// Divisor of the low-health ratio in CheckHealth; it stays 1 when SetId finds no data.
	/// </summary>
	private int bossMaxHealth = 1; 

	private bool isAlive = true;
	
	private DeathAnimator deathAnimator;
	
	[SerializeField]
	private GameObject deathAnimatorPrefab;
	
	private GameObject spawnedDeathAnimatorPrefab;
	
	private void Awake(){
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("Boss0");
		
		// The death animator is created here so it exists before Start parents it and before
		// KillBoss uses it.
		spawnedDeathAnimatorPrefab = Instantiate(deathAnimatorPrefab) as GameObject;
		deathAnimator = spawnedDeathAnimatorPrefab.GetComponent<DeathAnimator>();
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("Boss1");
	}
	
	// Use this for initialization
	void Start () {
		// The coins are released by a component on this object, so get a reference to it before it is accessed
		coinRelease = GetComponent<CoinReleaseEffect>() ; 
		
		// Zero or negative health would kill the boss on its first hit, so it is replaced with 3
		// and a warning.
		if(bossHealth <= 0){
			bossHealth = 3; // default values
			Log.Warning("--- Boss health not set properly", this);
		}
		
		if(playerProjectileTag == null)
			Log.Warning("--- Player projectile tag not set for the boss");
		
		// Start needs an object tagged Player that has a PlayerComponent; without one this line
		// throws.
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerComponent>();
		
		// Both handlers read animController and gun when the event fires, not when they are added,
		// so the assignments further down are in place by then.
		player.FeverStartedEvent += (float speed) => 
		{
			//Fever mode is now activated. Get outta here Boss!
			animController.HideSpine();		//hide me
			gun.Stop();						//shut up!
		};
		
		player.FeverEndedEvent += (float speed) => 
		{
			animController.ShowSpine();		//unhide me
			gun.StartGun();					//go kill some people!
		};
		
		animController = GetComponent<BossAnimController>();
		animController.OnEntranceAnimationComplete += HandleEntranceAnimationComplete;
		
		// At local zero under the animation controller, the death effect plays where the boss
		// sprite is.
		spawnedDeathAnimatorPrefab.transform.parent = animController.transform;
		spawnedDeathAnimatorPrefab.transform.localPosition = Vector3.zero;
		
		bossPhysics = GetComponent<BossBasePhysics>();

		gun = this.GetComponent<ShootProjectile>();
		
		if(!gun){
			Log.Error("Boss has no gun to shoot");
		}else{
			gun.SetPlayer(player);
		}
	}
	
	/// <summary>
	/// The entrance animation runs first; when it completes, HandleEntranceAnimationComplete tells
	/// the physics, which in BossPhysics turns on bouncing.
	/// </summary>
	public void OnSpawned(){
		animController.DoEntrance();
	}
	
	private void HandleEntranceAnimationComplete() {
		bossPhysics.HandleEntranceComplete();
	}
	
	public void SetPlayer(PlayerComponent pc){
		player = pc;
	}
	
	public bool IsAlive() {
		return isAlive;
	}
	
	public PlayerComponent GetPlayer() {
		return player;
	}
	
	public void SetId(int id){
		bossId = id;
		
		// The data lookup key is the id as a string. When nothing is found, health stays at its
		// serialized value and the max stays 1. A reused boss comes back alive with full health.
		BossDataModel data = Singleton<DMAccessManager>.instance.GetSingle<BossDataModel>( "" + id );
		if(data != null){
			bossHealth = data.health;
			bossPreHitHealth = bossHealth;
			bossMaxHealth = data.health;
			isAlive = true;
			lowHealthEventSent = false;
		}else{
			Log.Error("Couldn't set Boss properties for id: " + id);
		}
		
		// Passing a null model returns at once, so the coin amounts keep their previous values.
		SetCoinNumbers(data);
	}
	
	private void SetCoinNumbers(BossDataModel bossData)
	{
		if(bossData == null)
			return;
		
		coinRelease.blueFactBronze = bossData.blueFactBronze;
		coinRelease.blueFactSilver = bossData.blueFactSilver;
		coinRelease.blueFactGold = bossData.blueFactGold;
		coinRelease.greenFactBronze = bossData.greenFactBronze;
		coinRelease.greenFactSilver = bossData.greenFactSilver;
		coinRelease.greenFactGold = bossData.greenFactGold;
		coinRelease.redFactBronze = bossData.redFactBronze;
		coinRelease.redFactSilver = bossData.redFactSilver;
		coinRelease.redFactGold = bossData.redFactGold;
	}
	
	private void CheckHealth(){
		
		// Float division keeps the ratio from truncating to 0: with max 10, health 4 gives 0.4 and
		// fires the event, while health 5 gives exactly 0.5 and does not.
		if ( ( (float)bossHealth / (float)bossMaxHealth ) < 0.5f )
		{
			// The flag stays set after it is first sent, so the low-health event fires once per
			// spawn, not once per hit.
			if(lowHealthEventSent == false)
			{
				lowHealthEventSent = true;
				if(BossLowHealthEvent != null)
				BossLowHealthEvent();
			}
		}
		
		// The death path runs only once per spawn, because DealDamage ignores hits once health is
		// at or below 0.
		if(bossHealth <= 0){
			isAlive = false;
			
			animController.StartDeathAnim();
			
			if(BossDeathEvent != null)
				BossDeathEvent();
			
			gun.Stop();
			
			// The one-and-a-half-second delay lets the death animation play before the boss is
			// removed; the string must match the method name.
			Invoke("KillBoss", 1.5f);
		}
	}
	
	/// <summary>
	/// Plays the death effect, tells the physics, hides the sprite, then pays out coins and counts
	/// the kill.
	/// </summary>
	private void KillBoss(){
		deathAnimator.OnDeathAnimationComplete += HandleDeathAnimationComplete;
		deathAnimator.StartDeathAnimation();
		
		bossPhysics.HandleDeathAnimationStart();
		
		animController.HideSpine();
		
		Jukebox.PlaySFX("sfx_boss_die");
		
		RewardCoins();
		IncrementStats();
		
		// Measured from KillBoss, so the boss is repooled 2.5 s and the warp power-up appears 5.5
		// s after the fatal hit.
		Invoke("RepoolBoss", 1.0f);
		Invoke("ReleaseWarpPowerUp", 4.0f);
	}
	
	/// <summary>
	/// Takes a pooled warp power-up, places it where the boss was and parents it to the player's
	/// newest level section. It then glides linearly over 1 s to the player's x at y 0, z -11,
	/// while its collidable child hops 300 units up and back down over another second. The player
	/// is made to jump after 0.8 s, and the power-up joins the player's obstacle list.
	/// </summary>
	private void ReleaseWarpPowerUp(){
		GameObject wpu = ObjectPool.instance.GetItem("WarpPowerUp", false);
		
		wpu.transform.position = transform.position;
		wpu.transform.parent = player.lastLevelSectionAdded.transform;
		
		player.GetComponent<PlayerPhysics>().Invoke("ForceJump", 0.8f);
        Vector3 destPosition = player.transform.position;
        destPosition.y = 0;
        destPosition.z = -11;
		
		GoTweenConfig config = new GoTweenConfig()
			.setEaseType(GoEaseType.Linear)
            .position(destPosition, false);
		
		Go.to(wpu.transform, 1, config);
		
		// The chain moves only the child, so the hop (SineOut up, SineIn back to local zero) adds
		// on top of the parent's glide.
		Transform wTrans = wpu.GetComponentInChildren<Collidable>().transform;
		
		GoTweenChain chain = new GoTweenChain();
		
        Vector3 stopPosition = Vector3.up * 300f;
        stopPosition.z = -11;
		config = new GoTweenConfig()
			.setEaseType(GoEaseType.SineOut)
			.localPosition(stopPosition, false);
		
		GoTween upTween = new GoTween(wTrans, 0.5f, config);
		chain.append(upTween);
		
		config = new GoTweenConfig()
			.setEaseType(GoEaseType.SineIn)
            .localPosition(Vector3.zero, false);
		
		GoTween stopTween = new GoTween(wTrans, 0.5f, config);
		chain.append(stopTween);
		chain.restart();
		
		WarpEffect effect = wpu.GetComponentInChildren<WarpEffect>();
		
		Vector3 pos = player.transform.position;
		
		effect.SetWarpSettings(player.GetEndOfMissionWarpDuration(), pos, 4000.0f, WarpEffect.WarpTrigger.BOSS);
		
		player.listOfObstacles.Add(wpu.GetComponentInChildren<Collidable>());
		
	}
	
	/// <summary>
	/// The handler removes itself first, so a later completion on the same death animator does not
	/// raise the event again.
	/// </summary>
	private void HandleDeathAnimationComplete(){
		deathAnimator.OnDeathAnimationComplete -= HandleDeathAnimationComplete;
		
		if(BossDeathAnimationCompleteEvent != null)
			BossDeathAnimationCompleteEvent();
		
	}
	
	public int GetHealth(){
		return bossHealth;
	}
	
	/// <summary>
	/// Changes only the pre-hit value; it raises no events and leaves bossHealth untouched.
	/// </summary>
	public void PreDamageBoss(int damage)
	{
		bossPreHitHealth -= damage;
	}
	
	public int GetPreHitHealth()
	{
		return bossPreHitHealth;
	}
	
	public int GetMaxHealth() {
		return bossMaxHealth; 
	}

	/// <summary>
	/// Coins are paid by running the boss's own Collidable collision against the player.
	/// </summary>
	private void RewardCoins() {
		GetComponent<Collidable>().OnCollision(player);
	}
	
	private void IncrementStats() {
		
		StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatNumberDefeatedBosses), 1);
		
		// Stage stats go by the id's leading digits, and the first match wins: id 500021 becomes
		// "500021", which starts with "50002" and counts as stage 2. An id matching none counts
		// only as a defeated boss.
		if(bossId.ToString().StartsWith("50001")){
			StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDefeatStage1Boss), 1);
		}else if(bossId.ToString().StartsWith("50002")){
			StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDefeatStage2Boss), 1);
		}else if(bossId.ToString().StartsWith("50003")){
			StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDefeatStage3Boss), 1);
		}else if(bossId.ToString().StartsWith("50004")){
			StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDefeatStage4Boss), 1);
		}
	}

	/// <summary>
	/// Health can go below zero, for example 2 minus damage 5 leaves -3, and that value is what
	/// BossSendHealthEvent sends.
	/// </summary>
	public void DealDamage(int damage, int source, string fontColor = "White", string rarity = "Common") {
		if (bossHealth > 0) {
			bossHealth -= damage;
		
			if(BossTakeDamageEvent != null) {
				BossTakeDamageEvent(damage, source, fontColor, rarity);
			}

			if(BossSendHealthEvent != null){
				BossSendHealthEvent(bossHealth);
			}
			
			CheckHealth();
		}
	}
	
	private void RepoolBoss(){
		ObjectPool.instance.PoolItem(gameObject);
	}
	
	public void Shoot(float y){
		gun.DoShot(y);
	}
	
	/// <summary>
	/// BossBulletManager uses this x to time shots so they reach the player.
	/// </summary>
	public float GetGunX() {
		return gun.transform.position.x;
	}
	
	/// <summary>
	/// BossPhysics sets the upward velocity first; here only the sound and animation change.
	/// </summary>
	public void Jump(){
		Jukebox.PlaySFX("sfx_boss_bounce");
		animController.StartBigBounce();
	}
	
	public void Bounce(){
		Jukebox.PlaySFX("sfx_boss_bounce");
		animController.StartSmallBounce();
	}
	
}
