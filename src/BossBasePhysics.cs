/*
 * Shared base for boss movement: Start caches the collider, boss and Spine animation and hooks
 * HandleBossDeath to the death event, while Boss calls the other two virtual hooks.
 */
using UnityEngine;

public abstract class BossBasePhysics : MonoBehaviour {
	
	protected Boss boss;
	protected SkeletonAnimation bossAnimation;
	protected Collidable collidable;
	
	protected void Start() {
		collidable = GetComponent<Collidable>();
		boss = GetComponent<Boss>();
		boss.BossDeathEvent += HandleBossDeath;
		bossAnimation = boss.GetComponentInChildren<SkeletonAnimation>();
	}
	
	protected virtual void HandleBossDeath(){
	}
	
	public virtual void HandleEntranceComplete(){
		
	}
	
	public virtual void HandleDeathAnimationStart() {
		
	}
	
}
