/*
 * Drives a continue-offer dialog made of a diamonds counter, a buy-continue price label and a
 * share group that can be shown or hidden. Start configures the counter for diamonds with
 * AddDiamonds as its callback. The properties write straight through to those scene objects, and
 * the button handlers have empty bodies.
 */
using UnityEngine;
using System.Diagnostics;

public class ContinueDialogController : MonoBehaviour
{
	#region Inspector
	public GameObject shareGroup;
	public FundsCounter diamondsCounter;
	public tk2dTextMesh buyContinuePriceText;
	public AlignChildren buyContinueAlignment;
	#endregion
	
	#region Properties
	public int AvailableDiamonds
	{
		get { return diamondsCounter.AvailableFunds; }
		set { diamondsCounter.AvailableFunds = value; }
	}
	
	/// <summary>
	/// The setter updates the text mesh and asks the alignment to re-layout only when the value
	/// actually changes, so assigning the same price again does nothing.
	/// </summary>
	public int BuyContinuePrice
	{
		get { return buyContinuePrice; }
		set
		{
			if (buyContinuePrice != value)
			{
				buyContinuePrice = value;
				buyContinuePriceText.text = buyContinuePrice.ToString();
				buyContinueAlignment.SetNeedsUpdateLayout();
			}
		}
	}
	
	public bool EnableShareToContinue
	{
		get { return shareGroup.activeSelf; }
		set { shareGroup.SetActive(value); }
	}
	#endregion
	
	#region Member Variables
	/// <summary>
	/// Starts at -1 so that the first real price, including 0, differs from it and triggers the
	/// label update in BuyContinuePrice.
	/// </summary>
	private int buyContinuePrice = -1;
	#endregion
	
	#region MonoBehaviour
	private void Start()
	{
		diamondsCounter.Configure(FundsCounter.ItemType.Diamonds, 0, AddDiamonds);
	}
	#endregion
	
	#region UI
	private void Share()
	{
	}
	
	private void AddDiamonds(FundsCounter.ItemType item)
	{
	}
	
	private void BuyContinue()
	{
	}
	
	private void Close()
	{
	}
	#endregion
	
	#region Testing
	/// <summary>
	/// Because of the Conditional attributes, calls to Test are kept only when DEVELOPMENT or
	/// UNITY_EDITOR is defined.
	/// </summary>
	[Conditional("DEVELOPMENT"), Conditional("UNITY_EDITOR")]
	private void Test()
	{
		AvailableDiamonds = 5000;
		BuyContinuePrice = 30;
		EnableShareToContinue = true;
	}
	#endregion
}
