using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Schedules boss shots so that a bullet arrives where a trigger object will be when the player
/// reaches it.
/// </summary>
public class BossBulletManager : MonoBehaviour {

	// Note that this class makes some assumptions that only hold true for boss0's level design.

	// the hardwired boss bullet speed
	[SerializeField]
	public static float BULLET_SPEED_BASE = 300f;
	
	private class PendingTrigger {
		public float TimeLeft { get; set; }
		public float Y { get; set; }
		public GameObject Trigger { get; set; }
	}
	
	private List<PendingTrigger> pendingBullets;
	
	[SerializeField]
	private PlayerComponent player;
	
	private float levelSpeed = 1.0f;
	
	// the speed, on which bullet shooted by the boss are flying in the game world
	private static float currentBulletSpeed;
	
	private Boss boss;
	
	// this function Update the timer of projectiles and after his timer had run out shoot
	private void Update() {
		// Elapsed entries fire in this pass and are removed right after the loop, so each shot
		// fires at most once.
		for(int pending = 0; pending < pendingBullets.Count; ++pending) {
			pendingBullets[pending].TimeLeft -= Time.deltaTime;
			if(pendingBullets[pending].TimeLeft <= 0.0f && boss != null && boss.IsAlive())
				boss.Shoot(pendingBullets[pending].Y);
		}
		pendingBullets.RemoveAll(f => f.TimeLeft <= 0.0f);
	}
	
	public void SetBoss(Boss b) {
		boss = b;
	}
	
	
	// call when the level speed is change in order to make a new calculations about the timers for the boss
	// bullets
	public void HandleOnSpeedChanged(float newAnimSpeed, float newLevelSpeed) {
		// Compared against the anim speed, yet timers are recomputed with newLevelSpeed.
		if(levelSpeed != newAnimSpeed) {
			levelSpeed = newAnimSpeed;
			if(pendingBullets.Count > 0) {
				PendingTrigger[] pendingArray = new PendingTrigger[pendingBullets.Count];
				pendingBullets.CopyTo(pendingArray);
				// Every pending timer is rebuilt from current positions, so time already elapsed
				// is not carried over.
				pendingBullets.Clear();
				for(int idx = 0; idx < pendingArray.Length; idx++)
					SetTrigger(pendingArray[idx].Trigger, newLevelSpeed);
			}
		}
	}
	
	// main function for setting the timer for the boss shot
	public void SetTrigger(GameObject trigger, float levelSpeed)
	{
		if(boss == null){
			return; // the boss has ran away
		}
		
		if(player == null){
			return; // the player has been destroyed so no more boss shots
		}
		
		if(trigger == null){
			return; // a new trigger for a gun has still not be created
		}
		
			// Example: trigger 900 ahead at level speed 300 gives 3 s. Gun 600 ahead at bullet
			// speed 600 gives 1 s, so the boss fires in 2 s.
			float dif, playerTimer, gunTimer, totalTimer;
			
			// first we need to found the distance between the player and the spot where the
			// bullet should hit him
			dif = trigger.transform.position.x - player.transform.position.x;
			// then we divide by the speed that will be applied on the wall
			// this shows at the end how much time the player have is in order to escape
			playerTimer = dif / levelSpeed;
			
			gunTimer = boss.GetGunX();
			dif = gunTimer - player.transform.position.x;
			// and now we break down the time that the boss's bullet will need in order to reach the player
			gunTimer = dif / currentBulletSpeed;
			
			// the result shows in how much time we should shoot in order the bullet to hit the player
			// but hast have in mind that during the time that the two bullets are in the air the levelSpeed
			// can be change
			totalTimer = playerTimer - gunTimer;
			// so we need to create a timer that shows in how much time we should test if a change has happen and how much it
			// should affect the time before shoot
			pendingBullets.Add(new PendingTrigger { TimeLeft = totalTimer, Y = trigger.transform.position.y, Trigger = trigger });
	}
	
	// update the bullet speed flying on the screen
	public void UpdateNotShotBulletSpeed(float levelSpeed) {
		// Example: level speed 200 gives a bullet speed of 500.
		currentBulletSpeed = levelSpeed + BULLET_SPEED_BASE; // used as a base speed as well as an acceleration
	}
	
	public static float GetCurrentBulletSpeed() {
		return currentBulletSpeed;
	}
	
	private void Start() {
		pendingBullets = new List<PendingTrigger>();
	}
	
	private void OnEnable() {
		// Assumes LevelGenerator.instance already exists at enable time.
		LevelGenerator.instance.OnUpdateLevelSpeed += UpdateNotShotBulletSpeed;
	}
	
	private void OnDisable() {
		LevelGenerator.instance.OnUpdateLevelSpeed -= UpdateNotShotBulletSpeed;
	}
	
}
