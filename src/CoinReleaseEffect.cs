/*
 * On collision, asks the ObstacleBehavior on the same object to produce coins for the blue, green
 * and red factions in that order. Within each faction it produces bronze, silver, then gold coins,
 * with each count taken from the matching serialized field. Every coin comes from a separate
 * ProduceCoin coroutine started on this component. The obstacle is deactivated afterwards, and
 * ResetEffect reactivates it.
 */
using UnityEngine;

public class CoinReleaseEffect : CollisionEffect
{
	private ObstacleBehavior ob;
	private GameObject newCoin;
	private Vector3 coinVariation = Vector3.zero;
	private Collidable collidable;
	
	[SerializeField] 
	public int blueFactBronze;
	[SerializeField] 
	public int blueFactGold;
	[SerializeField] 
	public int blueFactSilver;
	[SerializeField] 
	public int greenFactBronze;
	[SerializeField] 
	public int greenFactGold;
	[SerializeField] 
	public int greenFactSilver;
	[SerializeField] 
	public int redFactBronze;
	[SerializeField] 
	public int redFactGold;
	[SerializeField] 
	public int redFactSilver;
	
	
	/// <summary>
	/// All nine batches start within this one call, and afterwards the obstacle is left with the
	/// red faction and the Gold coin type.
	/// </summary>
	public override void DoEffect(PlayerComponent player)
	{
		//make coins
		CreatureFaction faction = new CreatureFaction();
		faction.SetFactionType(CreatureFaction.Type.Blue);
		ob.SetFaction(faction);
		ob.SetGhostCoinType("Bronze");
		for(int count = 0; count < blueFactBronze; count++)
		{
			MakeCoin(player);
		}
		ob.SetGhostCoinType("Silver");
		for(int count = 0; count < blueFactSilver; count++)
		{
			MakeCoin(player);
		}
		ob.SetGhostCoinType("Gold");
		for(int count = 0; count < blueFactGold; count++)
		{
			MakeCoin(player);
		}
		faction = new CreatureFaction(CreatureFaction.Type.Green);
		ob.SetFaction(faction);
		ob.SetGhostCoinType("Bronze");
		for(int count = 0; count < greenFactBronze; count++)
		{
			MakeCoin(player);
		}
		ob.SetGhostCoinType("Silver");
		for(int count = 0; count < greenFactSilver; count++)
		{
			MakeCoin(player);
		}
		ob.SetGhostCoinType("Gold");
		for(int count = 0; count < greenFactGold; count++)
		{
			MakeCoin(player);
		}
		faction = new CreatureFaction(CreatureFaction.Type.Red);
		ob.SetFaction(faction);
		ob.SetGhostCoinType("Bronze");
		for(int count = 0; count < redFactBronze; count++)
		{
			MakeCoin(player);
		}
		ob.SetGhostCoinType("Silver");
		for(int count = 0; count < redFactSilver; count++)
		{
			MakeCoin(player);
		}
		ob.SetGhostCoinType("Gold");
		for(int count = 0; count < redFactGold; count++)
		{
			MakeCoin(player);
		}
		
		ob.Deactivate();
	}
	
	// Use this for initialization
	void Awake()
	{
		collidable = GetComponent<Collidable>();
	}
	
	void Start()
	{
		// ob is fetched in Start, so calling DoEffect or ResetEffect before Start runs finds it
		// null.
		ob = GetComponent<ObstacleBehavior>();
	}
	
	void MakeCoin(PlayerComponent player)
	{
		StartCoroutine(ob.ProduceCoin(player));
	}
	
	void PositionReleasedObject(PlayerComponent player)
	{
		newCoin.transform.position += coinVariation;
		
		player.listOfCoins.Add(newCoin.GetComponent<Collidable>());
		
		// The next offset is random within the collider size, from zero up to each dimension, and
		// it is applied on the following call.
		coinVariation.x = Random.value * collidable.colliderSize.x;
		coinVariation.y = Random.value * collidable.colliderSize.y;
	}
	
	public override void ResetEffect()
	{
		ob.Activate();
	}
}
