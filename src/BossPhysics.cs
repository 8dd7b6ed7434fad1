/*
 * Moves a bouncing boss in FixedUpdate. It picks the first of the player's boss platforms that the
 * boss overlaps in x, falls under gravity, and lands on that platform's surface. After the
 * entrance ends, each landing starts a jump or a bounce, which sets the upward speed and tells
 * Boss to play sound and animation. On death, a coroutine draws the boss toward y 0 and 15 units
 * back in z.
 */
using UnityEngine;
using System.Collections;

public class BossPhysics : BossBasePhysics {
	
	private RunnerPlatform currentPlatform;
	
	public bool jumping;
	private float velocityY;
	
	private float GRAVITY = -3300.0f;
	
	private float JUMP_VELOCITY = 1100.0f;
	private float BOUNCE_JUMP_VELOCITY = 800.0f;
	
	private bool allowedToBounce;
	
	/// <summary>
	/// Edges come from the collider rectangle centered on the given position; only the bottom adds
	/// the collider's y offset.
	/// </summary>
	private float GetPlayerLeft(Vector3 position) {
		return (position.x - collidable.GetColliderRect().width/2);
	}
	
	private float GetPlayerRight(Vector3 position) {
		return position.x + collidable.GetColliderRect().width/2;
	}
	
	private float GetPlayerTop(Vector3 position) {
		return position.y + collidable.GetColliderRect().height/2;
	}
	
	private float GetPlayerBottom(Vector3 position) {
		return position.y - collidable.GetColliderRect().height/2 + collidable.colliderOffset.y;
	}
	
	protected override void HandleBossDeath()
	{
		StartCoroutine(MoveTowards(new Vector3(transform.position.x, 0, transform.position.z-15)));
	}
	
	public override void HandleEntranceComplete(){
		allowedToBounce = true;
	}
	
	private IEnumerator MoveTowards(Vector3 newPosition)
	{
		while(transform.position != newPosition)
		{
			transform.position = Vector3.Lerp(transform.position, newPosition, Time.deltaTime);
			yield return null;
		}
		yield return null;
	}
	
	private bool DoesPlayerXOverlapWithPlatform(RunnerPlatform platform, Vector3 position) {
		bool isPlayerOverlap = false;
		
		if(platform != null) {
			float playerRight = GetPlayerRight(position);
			float playerLeft = GetPlayerLeft(position);
			float platformLeft = platform.GetLeft();
			float platformRight = platform.GetRight();
			// Strict comparisons: for a boss 100 wide at x 0 (edges -50 and 50) over a platform
			// from 40 to 200, the right edge 50 lies inside, so this returns true.
			isPlayerOverlap = (playerRight > platformLeft && playerRight < platformRight) || (playerLeft > platformLeft && playerLeft < platformRight); //OVERFLYING
		}
		
		return isPlayerOverlap;
	}
	
	private bool DoesPlayerXOverlapWithPlatformLeft(RunnerPlatform platform, Vector3 position) {
		bool isPlayerOverlap = false;
		
		if(platform != null) {
			float playerRight = GetPlayerRight(position);
			float playerLeft = GetPlayerLeft(position);
			float platformLeft = platform.GetLeft();
			float platformRight = platform.GetRight();
			isPlayerOverlap = (playerRight > platformLeft && playerRight < platformRight) || (playerLeft > platformLeft && playerLeft < platformRight); //OVERFLYING
		}
		
		return isPlayerOverlap;
	}
	
	private bool IsPlayerYAbovePlatform(RunnerPlatform platform, Vector3 position) {
		return IsPlayerYAbovePlatform(platform, position, false);
	}
	
	private bool IsPlayerYAbovePlatform(RunnerPlatform platform, Vector3 position, bool checkEquals) {
		
		if(checkEquals)
			return GetPlayerBottom(position) >= platform.GetBottom();
		
		return GetPlayerBottom(position) > platform.GetBottom();
	}
	
	private void FixedUpdate() {
		// Once the boss is dead the death coroutine moves it, so the physics stops.
		if(!boss.IsAlive())
			return;
		
		RunnerPlatform[] platforms = null;
		
		Vector3 position = transform.position;
		
		if(currentPlatform != null && !DoesPlayerXOverlapWithPlatform(currentPlatform, position))
			currentPlatform = null;
		
		if(currentPlatform == null && boss.GetPlayer()) {
			if(platforms == null)
				platforms = boss.GetPlayer().GetPlatformsForBoss();
			
			//HANDLE PLATFORM PHYSICS
			for(int platform = 0; platform < platforms.Length; platform++) {
				if(DoesPlayerXOverlapWithPlatform(platforms[platform], position)){
					currentPlatform = platforms[platform];
					break;	
				}
			}
		}
		
		if(currentPlatform) {
			// Looks one step ahead: from 10 units above at -1100 speed with a 0.02 step, the move
			// of -22 would pass the surface, so the boss lands instead of falling.
			if(GetPlayerBottom(position) + velocityY * Time.fixedDeltaTime > currentPlatform.GetBottom()) {
				position.y += velocityY * Time.fixedDeltaTime;
				velocityY += GRAVITY * Time.fixedDeltaTime;
				
				jumping = true;
			} else {
				jumping = false;
				velocityY = 0;
				
				// Snaps the bottom exactly onto the platform surface.
				position.y -= GetPlayerBottom(position) - currentPlatform.GetBottom();
				
				if(allowedToBounce){
					Jukebox.PlaySFX("sfx_boss_land");
					// Range with int arguments excludes the upper bound, so the roll is 1 to 99,
					// and 30 of those values give a big jump.
					if (UnityEngine.Random.Range(1, 100) <= 30)
						Jump();
					else
						Bounce();
				}
			}
		 }else{
			
			// With no platform beneath, the boss falls freely under the same gravity.
			position.y += velocityY * Time.fixedDeltaTime;
			velocityY += GRAVITY * Time.fixedDeltaTime;
		}
		
		boss.transform.position = position;
	}
	
	public void SetVelocityY(float newVelocity){
		velocityY = newVelocity;
	}
	
	/// <summary>
	/// With the new speed, the next step's look-ahead lands above the surface, so the boss leaves
	/// the platform.
	/// </summary>
	private void ApplyJump(float velocity){
		velocityY = velocity;
		
		jumping = true;
	}
	
	private void Bounce(){
		ApplyJump(BOUNCE_JUMP_VELOCITY);
		boss.Bounce();
	}
	
	private void Jump(){
		ApplyJump(JUMP_VELOCITY);
		boss.Jump();
	}
}
