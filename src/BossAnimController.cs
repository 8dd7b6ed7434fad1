/*
 * Plays the boss's Spine animations and tints it in response to Boss events: a red flicker and
 * shake on each hit, an endless pulse once health is low, and stopped coroutines on death. The
 * entrance animation blocks every other animation request until Spine reports it complete, which
 * then starts the idle loop and raises OnEntranceAnimationComplete.
 */
using UnityEngine;
using System.Collections;

public class BossAnimController : MonoBehaviour {
	
	[SerializeField]
	private SkeletonAnimation spineAnim;
	[SerializeField]
	private SkeletonComponent spineSkel;
	
	private Boss boss;
	
	[SerializeField]
	private string entranceAnimName;
	
	[SerializeField]
	private string loopAnimName;
	
	public System.Action OnEntranceAnimationComplete;
	
	private bool doingEntranceAnim;
	
	private void Start(){
		
		doingEntranceAnim = false;
		
		if(boss == null)
			boss = GetComponent<Boss>();
		
		if(boss){
			boss.BossTakeDamageEvent += TakeDamageAnim;
			boss.BossLowHealthEvent += StartLowHealthAnim;
            boss.BossDeathEvent += EndCoroutines;
		}
		
	}
	
	private void Update(){
		
		// Eases the sprite back toward no rotation each frame, undoing the shake from
		// AttackReactionTween.
		if(spineAnim.transform.localRotation != Quaternion.identity)
			spineAnim.transform.localRotation = Quaternion.Lerp(spineAnim.transform.rotation, Quaternion.identity, Time.deltaTime);
		
	}
	
	public void HideSpine(){
		spineAnim.gameObject.SetActive(false);
	}
	
	public void ShowSpine(){
		spineAnim.gameObject.SetActive(true);
	}
	
	public void DoEntrance(){
		// The animation starts before the flag is set; in the other order StartAnim would refuse
		// it.
		StartAnim(entranceAnimName);
		doingEntranceAnim = true;
		
		if(spineAnim != null && spineAnim.state != null){
			spineAnim.state.Complete += OnEntranceComplete;
		}
	}
	
	/// <summary>
	/// The handler unhooks itself and clears the flag before starting the loop, or StartAnim would
	/// drop the loop request.
	/// </summary>
	private void OnEntranceComplete(Spine.AnimationState state, int trackIndex, int loopCount){
		spineAnim.state.Complete -= OnEntranceComplete;
		doingEntranceAnim = false;
		StartAnim(loopAnimName, true);
		
		if(OnEntranceAnimationComplete != null)
			OnEntranceAnimationComplete();
	}
	
	private void StartAnim(string animName){
		StartAnim(animName, false);
	}
	
	private void StartAnim(string animName, bool loop){
		// Requests made during the entrance are dropped, not queued.
		if(doingEntranceAnim)
			return;
		
		spineAnim.PlayAnimation(animName,loop,true);
	}
	
	public void StartBigBounce(){
		StartAnim("BigBounce");
	}
	
	public void StartSmallBounce(){
		StartAnim("SmallBounce", true);
	}

	public void StartHighProjectile(){
		StartAnim("HighProjectile");
	}
	
	public void StartLowProjectile(){
		StartAnim("LowProjectile");
	}
	
	public void StartDeathAnim(){
		StartAnim("Loop");
	}
	public void TakeDamageAnim(int damageTaken, int source, string rarity, string fontColor){
		StartCoroutine(DamageFlicker(0.25f));
	}
	
	/// <summary>
	/// Green and blue at 0.25 with red untouched gives a reddish tint for 0.25 s, after which both
	/// return to 1.
	/// </summary>
	IEnumerator DamageFlicker(float duration){
		
		AttackReactionTween(spineAnim.gameObject);
		
		while (duration > 0.0f) {
			duration -= Time.deltaTime;
			spineSkel.skeleton.G = 0.25f;
			spineSkel.skeleton.B = 0.25f;
			yield return null;
		}
		
		spineSkel.skeleton.G = 1;
		spineSkel.skeleton.B = 1;
		
		
		yield return null;
	}

    public void StartLowHealthAnim()
    {
        StartCoroutine(LowHealthPulsation());
    }

	
	/// <summary>
	/// PingPong over 0.75 plus 0.25 keeps green and blue between 0.25 and 1, a full cycle taking
	/// 1.5 s; it runs until StopAllCoroutines.
	/// </summary>
	IEnumerator LowHealthPulsation(){
		
		while(true){
			spineSkel.skeleton.G = Mathf.PingPong(Time.time, 0.75f) + 0.25f;
			spineSkel.skeleton.B = Mathf.PingPong(Time.time, 0.75f) + 0.25f;
			yield return null;
		}
	}

	public void EndCoroutines (){
		
		// Kills all of the running coroutines when a boss dies so that the boss doesnt become white when the death anim is complete 
		StopAllCoroutines();
		
	}
	
	private void SetAlpha(SkeletonAnimation anim, float alpha){
		
		var sc = anim.gameObject.GetComponent<SkeletonComponent>();
		if(sc != null && sc.skeleton != null)
		{
			sc.skeleton.A = alpha;
		}else{
			Debug.LogWarning("No Skeleton for " + anim.name, anim);
		}
		
	}

    /// <summary>
    /// Shakes the rotation about z by up to 15 degrees for half a second.
    /// </summary>
    void AttackReactionTween(GameObject mover)
    {
        Vector3 vec;
        vec = new Vector3(0f, 0f, 15);
        GoTweenConfig config = new GoTweenConfig()
            .shake(vec, GoShakeType.Eulers, 1, false);
        Go.to(mover.transform, .5f, config);
    }

}
