/*
 * Holds a scrollable shop table whose rows are instances of a prefab. In editor or development
 * builds, helpers can create a test row, configure it with a purchase callback and add it to the
 * table.
 */
using UnityEngine;

public class PreRunItemShopController : MonoBehaviour
{
    public ScrollableTable shopTable;
    public GameObject shopTableItemPrefab;

	static PreRunShopItem.Callback pg;

	#region Unity Lifecycle
	
	void Awake() {}

	void Play() {}
	
	#endregion
	
	#region Unity Editor
	
	#region Unity Editor Testing Hack
	
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT")]
	private void Test()
	{
	}
	
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT")]
	private void AddTestItem(PreRunShopItem.ItemType itemType, int count)
	{
		var itemGo = Instantiate(shopTableItemPrefab) as GameObject;
        // The prefab must carry a PreRunShopItem component; otherwise item is null and Configure
        // throws.
        var item = itemGo.GetComponent<PreRunShopItem>();
		
		// The anonymous method hands whichever row was clicked to BuyTestItem.
		item.Configure(itemType, count, delegate(PreRunShopItem sItem) { BuyTestItem(sItem); });
		
		shopTable.AddCell(itemGo);
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT")]
	public static void BuyTestItem(PreRunShopItem item)
	{
	}
#endregion
	
	#endregion
}
