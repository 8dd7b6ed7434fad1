/*
 * Shows the price of the player's next continue. Awake keeps the shop entries whose ids fall from
 * MIN_CONTINUE_ID up to, but not including, MAX_CONTINUE_ID, sorted ascending. Each enable then
 * indexes that list by the number of continues used, clamped to the last entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopDataContinuePriceDisplay : MonoBehaviour 
{
	private const int MIN_CONTINUE_ID = 9000201;
	private const int MAX_CONTINUE_ID = 9000300;
	[SerializeField] private tk2dTextMesh textMesh;
	
	private PlayerComponent player;
	private ShopDataModel[] continues;
	
	private void Awake()
	{
		List<ShopDataModel> availableContinues = new List<ShopDataModel>();
		
		// Needs an object tagged "Player" carrying a PlayerComponent when this component wakes.
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerComponent>();
		
		List<ShopDataModel> shops = new List<ShopDataModel>();
		DMAccessManager.instance.GetAll<ShopDataModel>(out shops);
		for(int i = 0; i < shops.Count; ++i)
		{
			if(shops[i].objectId >= MIN_CONTINUE_ID && shops[i].objectId < MAX_CONTINUE_ID)
			{
				availableContinues.Add(shops[i]);
			}
		}
		
		// sort by using continue index
		availableContinues.Sort(delegate(ShopDataModel x, ShopDataModel y)
		{
			if (x.objectId > y.objectId)
				return 1;
			if (x.objectId == y.objectId)
				return 0;
			return -1;
		});
		
		continues = availableContinues.ToArray();
	}
	
	private void OnEnable()
	{
		int continuesUsed = player.GetContinuesUsed();
		// For example, with 3 entries and 5 continues used, the index clamps to 2, so the last
		// price repeats.
		continuesUsed = Mathf.Min(continuesUsed, continues.Length - 1);
		if(textMesh != null)
		{
			textMesh.text = string.Empty+continues[continuesUsed].price;
			textMesh.Commit ();
		}
	}
}
