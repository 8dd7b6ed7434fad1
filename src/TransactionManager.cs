/*
 * Sends shop purchases of gold, energy, mounts, items and pets to the server through
 * SessionManager and applies the results to the cached user profile. Each method returns at once,
 * before the server answers, and reports the outcome later through a PurchaseResultHandler. On
 * success the callback applies the server's list of changes, caches the profile, then reports
 * success with error code -1. Any response error is reported as a failure with code 404 and "Not
 * Found". ParseTransactionResult is the single place that turns server changes into currency, pets
 * and mounts.
 */
using System.Collections.Generic;
using LitJson;
using static ServerUtilities;
using UnityEngine;

public class TransactionManager
{
	/// <summary>
	/// errorCode and errorReason are set by this class, not read from the server; success always
	/// passes -1 and null.
	/// </summary>
	public delegate void PurchaseResultHandler(bool success, int errorCode, string errorReason, string transactionId);

	public string PurchaseGold(string shopId, string missionId, string transactionId, PurchaseResultHandler callback)
	{
		Debug.Log("PurchaseGold from server: " + shopId);
		UserProfile userProfile = Singleton<UserProfileManager>.instance.UserProfile;
		Singleton<SessionManager>.instance.BuyGold(userProfile.IxdalorId.ToString(), shopId, missionId, transactionId, delegate(BaseResponse response, JsonObject json)
		{
			if (json != null)
			{
				Debug.Log("MOUNT PURCHASE response from server: " + json.ToJson());
			}
			if (response.error != null)
			{
				callback(false, 404, "Not Found", transactionId);
			}
			else
			{
				// Changes are applied before caching, so both the stored profile and the callback
				// see the new balances.
				ParseTransactionResult(userProfile, json);
				Singleton<UserProfileManager>.instance.CacheUserProfile();
				callback(true, -1, null, transactionId);
			}
		});
		// Returns the caller's id unchanged; the server reply arrives later through the callback.
		return transactionId;
	}

	public string PurchaseEnergy(string shopId, string missionId, string transactionId, PurchaseResultHandler callback)
	{
		Debug.Log("PurchaseEnergy from server: " + shopId);
		UserProfile userProfile = Singleton<UserProfileManager>.instance.UserProfile;
		Singleton<SessionManager>.instance.BuyEnergy(userProfile.IxdalorId.ToString(), shopId, missionId, transactionId, delegate(BaseResponse response, JsonObject json)
		{
			if (json != null)
			{
				Debug.Log("MOUNT PURCHASE response from server: " + json.ToJson());
			}
			if (response.error != null)
			{
				callback(false, 404, "Not Found", transactionId);
			}
			else
			{
				ParseTransactionResult(userProfile, json);
				Singleton<UserProfileManager>.instance.CacheUserProfile();
				callback(true, -1, null, transactionId);
			}
		});
		return transactionId;
	}

	public string PurchaseMount(string shopId, string mountId, string missionId, PurchaseResultHandler callback)
	{
		Debug.Log("PurchaseMount from server: " + mountId);
		// The mount path takes no transaction id, so its return value and callback carry this
		// empty string.
		string transactionId = string.Empty;
		UserProfile userProfile = Singleton<UserProfileManager>.instance.UserProfile;
		Singleton<SessionManager>.instance.BuyMount(userProfile.IxdalorId.ToString(), shopId, missionId, delegate(BaseResponse response, JsonObject json)
		{
			if (json != null)
			{
				Debug.Log("MOUNT PURCHASE response from server: " + json.ToJson());
			}
			if (response.error != null)
			{
				callback(false, 404, "Not Found", transactionId);
			}
			else
			{
				ParseTransactionResult(userProfile, json);
				Singleton<UserProfileManager>.instance.CacheUserProfile();
				callback(true, -1, null, transactionId);
			}
		});
		return transactionId;
	}

	public string PurchaseItem(string shopId, string itemId, string missionId, PurchaseResultHandler callback)
	{
		// Passes a null transaction id, which is also what this overload returns.
		return PurchaseItem(shopId, itemId, missionId, null, callback);
	}

	public string PurchaseItem(string shopId, string itemId, string missionId, string transactionId, PurchaseResultHandler callback)
	{
		Debug.Log("PurchaseItem from server: " + itemId);
		UserProfile userProfile = Singleton<UserProfileManager>.instance.UserProfile;
		Singleton<SessionManager>.instance.BuyItem(userProfile.IxdalorId.ToString(), shopId, missionId, transactionId, delegate(BaseResponse response, JsonObject json)
		{
			if (json != null)
			{
				Debug.Log("ITEM PURCHASE response from server: " + json.ToJson());
			}
			if (response.error != null)
			{
				callback(false, 404, "Not Found", transactionId);
			}
			else
			{
				ParseTransactionResult(userProfile, json);
				// Besides the server changes, the bought item is added locally by its id.
				userProfile.AddItem(itemId);
				Singleton<UserProfileManager>.instance.CacheUserProfile();
				callback(true, -1, null, transactionId);
			}
		});
		return transactionId;
	}

	public string PurchasePet(string gachaId, string missionId, PurchaseResultHandler callback)
	{
		return PurchasePet(gachaId, missionId, null, callback);
	}

	public string PurchasePet(string gachaId, string missionId, string transactionId, PurchaseResultHandler callback)
	{
		Debug.Log("PurchasePet from server: ");
		UserProfile userProfile = Singleton<UserProfileManager>.instance.UserProfile;
		Singleton<SessionManager>.instance.BuyPet(userProfile.IxdalorId.ToString(), gachaId, missionId, transactionId, delegate(BaseResponse response, JsonObject json)
		{
			if (json != null)
			{
				Debug.Log("PET PURCHASE response from server: " + json.ToJson());
			}
			if (response.error != null)
			{
				callback(false, 404, "Not Found", transactionId);
			}
			else
			{
				ParseTransactionResult(userProfile, json);
				Singleton<UserProfileManager>.instance.CacheUserProfile();
				// On success the gacha id, not the transaction id, fills the last callback
				// argument.
				callback(true, -1, null, gachaId);
			}
		});
		return transactionId;
	}

	private void ParseTransactionResult(UserProfile userProfile, JsonObject data)
	{
		// Each change object is checked for coin, then creatures, then mounts. Only the first key
		// found is applied, and objects with none of these keys are only logged.
		List<JsonObject> objectList = data.GetObjectList("changes");
		for (int i = 0; i < objectList.Count; i++)
		{
			Debug.Log("Change: " + objectList[i].ToJson());
			if (objectList[i].Contains("coin"))
			{
				int amount = objectList[i].GetInt("coin");
				userProfile.AddCurrency(amount);
			}
			else if (objectList[i].Contains("creatures"))
			{
				string value = objectList[i].GetString("creatures");
				// Quote characters are stripped so the stored pet id is the bare value.
				value = value.Replace("\"", string.Empty);
				userProfile.AddPet(value);
			}
			else if (objectList[i].Contains("mounts"))
			{
				string value2 = objectList[i].GetString("mounts");
				value2 = value2.Replace("\"", string.Empty);
				userProfile.AddMount(value2);
			}
		}
	}
}
