/*
 * Wraps the Ixdalor payment service for the game: reading the currency balance, opening the bank
 * dialog and buying ASC items. Awake starts an asynchronous fetch of the ASC item list, and the
 * sku lookups search that list, so they return null until the reply has arrived. The balance is
 * kept in cachedBalance, where -1 means no fetch has finished yet. A purchase by sku first
 * resolves the item and then uses the item overload's result handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class BankManager : Singleton<BankManager> {
	
	public delegate void BalanceCallback( Ixdalor.Error error, int balance );
	public delegate void PurchaseItemCallback ( bool success, string transactionId );
	public delegate void SetupTransactionCallback(bool success, string error, Ixdalor.Transaction t);
	public delegate void PurchaseASCItemResult( Ixdalor.Error e );
	
	Dictionary<string, Ixdalor.Transaction> pendingTansactions;
	/// <summary>
	/// Stays null until a getASCItems reply arrives with no error and a non-null list; on a failed
	/// reply it is not retried.
	/// </summary>
	List<Ixdalor.ItemData> ascItems;
	
	void Awake(){
		pendingTansactions = new Dictionary<string, Ixdalor.Transaction>();
		InitASCItems();
		
	}
	
	int cachedBalance = -1;
	
	public void ShowIxdalorBank(){
		Ixdalor.SocialService.openBankDialog();
	}
	
	/// <summary>
	/// Example: a first call with cacheOK true still sees cachedBalance -1, so it waits for the
	/// service. A later call with cacheOK true and cachedBalance 50 calls back with 50 at once.
	/// </summary>
	public void GetBalance( BalanceCallback balanceCallback, bool cacheOK = false ) {
		
		if( cachedBalance < 0 ){
			cacheOK = false;
		}
		
		if( cacheOK ){
			balanceCallback( null, cachedBalance );
		}
		
		// The service is queried on every call, so the cache is refreshed even after the cached
		// value was reported. With cacheOK the callback is not called a second time.
		Ixdalor.SocialService.getCurrentBalance(
			delegate( Ixdalor.SimpleAPIStatus status, Ixdalor.Error error, string currencyName, string currencyIconUrl, int balance ) { 
				cachedBalance = balance;
				if( !cacheOK ){
					balanceCallback( error, balance );
				}
			} );
	}
	
	public void PurchaseASC(Ixdalor.ItemData item, PurchaseASCItemResult action)
	{
		Ixdalor.SocialService.purchaseASCItem(item, delegate(Ixdalor.CancelableAPIStatus purchaseStatus, Ixdalor.Error purchaseError){
			if(purchaseStatus == Ixdalor.CancelableAPIStatus.CancelableAPIStatusSuccess)
			{
				Log.Error("[BankManager] ASC Purchase SUCCESS!");
			}else if(purchaseError != null)
			{
				Log.Error("[BankManager] Couldn't purchase ASC item: " + item.itemId + " ("+item.name+"). Error: ("+purchaseError.code+") " + purchaseError.description);
			}else
			{
				// A purchase that ended neither successfully nor with a service error is reported
				// to action as a code-0 error, so callers always get a non-null error for that
				// case.
				purchaseError = new Ixdalor.Error();
				purchaseError.code = 0;
				purchaseError.description = "Transaction Cancelled by User";
			}	
			
			action(purchaseError);
		});
	}
	
	public void PurchaseASC(string sku, PurchaseASCItemResult action)
	{
		Ixdalor.ItemData item = GetASCItem(sku);
		if(item != null)
		{
			PurchaseASC(item, action);
		}else
		{
			// With no matching item, action is never invoked.
			Log.Error("[BankManager] Couldn't find item with sku: " + sku);
		}
	}
	
	
	public static string FixSKU(string oldSKU)
	{
		string fix = oldSKU;
		return fix;
	}
	
	public Ixdalor.ItemData GetASCItem(string sku)
	{
		// FixSKU returns its input unchanged, so the sku is compared as given.
		sku = FixSKU(sku);
		Ixdalor.ItemData returnItem = null;
		
		if(ascItems != null)
		{
			// Linear search that returns the first item whose itemId equals the sku.
			for(int i = 0; i < ascItems.Count; i ++)
			{
				if(ascItems[i].itemId == sku)
				{
					returnItem = ascItems[i];
					break;
				}
			}
		}
		
		return returnItem;
	}
	
	public List<Ixdalor.ItemData> GetAllASCItems()
	{
		return ascItems;
	}
	
	void InitASCItems()
	{
		if(ascItems == null)
		{
			Ixdalor.SocialService.getASCItems(delegate(Ixdalor.SimpleAPIStatus status, Ixdalor.Error error, List<Ixdalor.ItemData> items){
				if(error == null && items != null)
				{
					ascItems = items;
				}else
				{
					Log.Error("[BankManager] Could not retrieve ASC Items. (" + error.code + ") " + error.description);
				}
			});
		}
	}
	
	void GetItem(string itemId,  Ixdalor.BankInventory.getItemForId_onCompleteCallback onComplete){
		Ixdalor.BankInventory.getItemForId(itemId, onComplete);
	}
}
