/*
 * A rectangle-based collision target that keeps an axis-aligned rect from its size and offset,
 * refreshed at most once per frame time. On collision it deactivates itself and runs the
 * CollisionEffect on the same object. Setting Active to true resets that effect and shows the
 * renderer; setting it to false hides the renderer unless StayVisible is set. Start maps the
 * object's tag to a QuickTag by enum name.
 */
using UnityEngine;

public class Collidable : MonoBehaviour
{
	public enum QuickTag
	{
		None = 0,
		EnemyProj,
		Dice,		
		PetFood,
		Bounce,
		Coin,
		BossCoin,
		SpecialItem,
		Max
	}
	
	
	private bool isActive;
	
	public Vector3 colliderSize;
	private Vector3 halfColliderSize;
	
	public Vector3 colliderOffset;
	private Rect collideRect;
	
	private CollisionEffect effect;
	
	public bool StayVisible;
	
	public Transform _transform;
	private Renderer _renderer;
	
	private float lastUpdateTime = 0f;
	
	public QuickTag quickTag;
	
	public bool Active 
	{
		get { return isActive; }
		set 
		{
			isActive = value;
			if(isActive && effect)
			{
				effect.ResetEffect();
			}
			
			if(_renderer)
			{
				if(isActive)
				{
					_renderer.enabled = true;
				}
				else if(!StayVisible)
				{
					_renderer.enabled = false;
				}
			}
		}
	}
	

	
	void Start()
	{			
		
		
		Active = true;
		
		_transform = transform;
		_renderer = renderer;
		effect = GetComponent<CollisionEffect>();
		
		halfColliderSize = colliderSize * 0.5f;
		// This first rect ignores colliderOffset; UpdateCollider adds the offset from the first
		// later GetColliderRect call on.
		collideRect = new Rect( transform.position.x - colliderSize.x / 2,
		                        transform.position.y - colliderSize.y / 2,
		                        colliderSize.x,
		                        colliderSize.y);
		
		quickTag = QuickTag.None;
		// The loop skips None and stops before Max; a tag with no matching name leaves None.
		for(int i = 1; i < (int)QuickTag.Max; i++)
		{
			QuickTag tag = (QuickTag)(i);
			if(gameObject.CompareTag(tag.ToString()))
			{
				quickTag = tag;
			}
		}
		
	}
	
	void OnEnable()
	{
		Active = true;			
	}
	
	void UpdateCollider()
	{
		if(_transform != null)
		{
			Vector3 pos = _transform.position;
			collideRect.x = pos.x - halfColliderSize.x + colliderOffset.x;
			collideRect.y = pos.y - halfColliderSize.y + colliderOffset.y;
			
			lastUpdateTime = Time.time;
		}
	}
	
	public Rect GetColliderRect()
	{
		// Recomputes at most once per Time.time value, so repeated queries in one frame reuse the
		// rect.
		if(Time.time > lastUpdateTime)
		{
			UpdateCollider();
			lastUpdateTime = Time.time;
		}
		
		return collideRect;
	}
	
	public void OnCollision(PlayerComponent player)
	{
		if(effect)
		{	
			Active = false;			
			effect.DoEffect(player);
		}
	}
	
	public void DisableCollider()
	{
		// Sets the field directly, which skips the effect reset and renderer change that the
		// Active setter performs.
		isActive = false;
		if(effect)
		{
			effect.OnDisableCollider();
		}
	}
	
	public void SetEffect(BounceEffect newEffect)
	{
		effect = newEffect;
	}


}
