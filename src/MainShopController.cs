/*
 * Runs a tabbed shop screen with gold and diamond counters. Start configures both counters, shows
 * the tab view instead of the gacha results view, and opens the first tab. SelectTab changes the
 * title, the button tints and the visible view together. The buy-pet handlers switch to the
 * results view, and Close or SelectPet switch back, so only one of the two views is active at a
 * time.
 */
using UnityEngine;
using System.Diagnostics;

public class MainShopController : MonoBehaviour
{	
	public tk2dTextMesh titleText;
	public GameObject shopTabsView;
	public GameObject gachaResultsView;
	public FundsCounter goldCounter;
	public FundsCounter diamondsCounter;
	
	public string[] tabTitles;
	public GameObject[] tabViews;
	public tk2dBaseSprite[] tabButtons;
	/// <summary>
	/// Holds the tint for each unselected tab button and is indexed like tabButtons; the selected
	/// button is set to white instead.
	/// </summary>
	public Color[] deselectedTabButtonColor;
	
	public ScrollableTable petShopTable;
	public GameObject petShopTableItemPrefab;
	public ScrollableTable mountShopTable;
	public GameObject mountShopTableItemPrefab;
	public ScrollableTable energyShopTable;
	public GameObject energyShopTableItemPrefab;
	public ScrollableTable goldShopTable;
	public GameObject goldShopTableItemPrefab;
	public ScrollableTable diamondsShopTable;
	public GameObject diamondsShopTableItemPrefab;
	
	#region Properties
	public int AvailableGold
	{
		get { return goldCounter.AvailableFunds; }
		set { goldCounter.AvailableFunds = value; }
	}
	
	public int AvailableDiamonds
	{
		get { return diamondsCounter.AvailableFunds; }
		set { diamondsCounter.AvailableFunds = value; }
	}
	#endregion
	
	#region MonoBehaviour
	private void Start()
	{
		goldCounter.Configure(FundsCounter.ItemType.Gold, 0, AddGold);
		diamondsCounter.Configure(FundsCounter.ItemType.Diamonds, 0, AddDiamonds);
		
		shopTabsView.SetActive(true);
		gachaResultsView.SetActive(false);
		
		ShowPetTab();
	}
	#endregion
	
	#region Callbacks
	/// <summary>
	/// Acts only while gacha results are showing, returning to the tab view; while the tabs are
	/// showing it does nothing.
	/// </summary>
	private void Close()
	{
		if (gachaResultsView.activeSelf)
		{
			gachaResultsView.SetActive(false);
			shopTabsView.SetActive(true);
		}
	}
	
	private void AddGold(FundsCounter.ItemType item)
	{
	}
	
	private void AddDiamonds(FundsCounter.ItemType item)
	{
	}
	
	/// <summary>
	/// The loop bound is fixed at 5, so tabButtons, tabViews and deselectedTabButtonColor each need
	/// at least five entries. For example, SelectTab(2) whitens button 2 and shows view 2, while
	/// the other four buttons get their own tint and their views are hidden.
	/// </summary>
	private void SelectTab(int index)
	{
		titleText.text = tabTitles[index];
		
		for (int i = 0; i < 5; i++)
		{
			if (i == index)
			{
				tabButtons[i].color = Color.white;
				tabViews[i].SetActive(true);
			}
			else
			{
				tabButtons[i].color = deselectedTabButtonColor[i];
				tabViews[i].SetActive(false);
			}
		}
	}
	
	private void ShowPetTab()
	{
		SelectTab(0);
	}
	
	private void ShowMountTab()
	{
		SelectTab(1);
	}
	
	private void ShowEnergyTab()
	{
		SelectTab(2);
	}
	
	private void ShowGoldTab()
	{
		SelectTab(3);
	}
	
	private void ShowDiamondsTab()
	{
		SelectTab(4);
	}
	
	private void BuyPet()
	{
		gachaResultsView.SetActive(true);
		shopTabsView.SetActive(false);
	}
	
	private void BuyPremiumPet()
	{
		gachaResultsView.SetActive(true);
		shopTabsView.SetActive(false);
	}
	
	private void SelectPet()
	{
		gachaResultsView.SetActive(false);
		shopTabsView.SetActive(true);
	}
	#endregion
	
	#region Testing
	[Conditional("DEVELOPMENT"), Conditional("UNITY_EDITOR")]
	private void Test()
	{
		AvailableGold = 25000;
		AvailableDiamonds = 100;
	}

	/// <summary>
	/// Instantiates the prefab and adds the new cell to the table, which fills a shop table with
	/// test rows in editor or DEVELOPMENT builds.
	/// </summary>
	[Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT")]
	private void AddTestShopItem(ScrollableTable table, GameObject prefab)
	{
		GameObject testcell = Instantiate(prefab) as GameObject;
		table.AddCell(testcell);
	}
	#endregion
}
