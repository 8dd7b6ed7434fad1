// Stand-in for the Ixdalor SDK: SocialService, sign-in, social account link and bank for one local stand-in user; callbacks run at once on the caller's thread.
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace Ixdalor
{
	public class SocialService
	{
		public delegate void executeLoginWithParams_onCompleteCallback(CancelableAPIStatus status, Error error);
		public delegate void getSocialAccount_onCompleteCallback(SimpleAPIStatus status, Error error, List<string> keys, List<string> values);
		public delegate void syncSocialAccountWithParams_onCompleteCallback(SimpleAPIStatus status, Error error, List<string> keys, List<string> values);
		public delegate void executeLogout_onCompleteCallback(SimpleAPIStatus status, Error error);
		public delegate void getCurrentBalance_onCompleteCallback(SimpleAPIStatus status, Error error, string currencyName, string currencyIconUrl, int balance);
		public delegate void purchaseASCItem_onCompleteCallback(CancelableAPIStatus status, Error error);
		public delegate void getASCItems_onCompleteCallback(SimpleAPIStatus status, Error error, List<ItemData> items);

		internal const int ERROR_NOT_SIGNED_IN = 401;
		internal const int ERROR_BAD_PARAMS = 400;
		internal const int ERROR_NOT_PAID = 402;

		// The stand-in user: one per sign-in, null when signed out.
		internal static User user;
		internal static string facebookId;
		static int balance;
		static bool purchasesAllowed;

		// Tests only: the bank's balance, whether purchases complete.
		public static void TestSetBalance(int value)
		{
			balance = value;
		}

		public static void TestAllowPurchases(bool allow)
		{
			purchasesAllowed = allow;
		}

		// The platform's catalog of this app's real-money items: "bankItems" in the data folder's settings.json.
		internal static List<ItemData> Catalog()
		{
			List<ItemData> items = new List<ItemData>();
			string path = Path.Combine(UnityEngine.Application.streamingAssetsPath, "settings.json");
			JsonData settings = File.Exists(path) ? JsonMapper.ToObject(File.ReadAllText(path)) : null;
			if (settings == null || !settings.ContainsKey("bankItems"))
			{
				return items;
			}
			foreach (JsonData entry in settings["bankItems"])
			{
				ItemData item = new ItemData();
				item.itemId = (string)entry["itemId"];
				item.name = (string)entry["name"];
				item.price = (int)entry["price"];
				item.originPrice = (int)entry["originPrice"];
				item.originPriceLabel = (string)entry["originPriceLabel"];
				items.Add(item);
			}
			return items;
		}

		internal static Dictionary<string, string> ToParams(List<string> keys, List<string> values)
		{
			if (keys == null || values == null || keys.Count != values.Count)
			{
				return null;
			}
			Dictionary<string, string> p = new Dictionary<string, string>();
			for (int i = 0; i < keys.Count; i++)
			{
				p[keys[i]] = values[i];
			}
			return p;
		}

		internal static string Get(Dictionary<string, string> p, string key)
		{
			string value;
			return p.TryGetValue(key, out value) ? value : null;
		}

		internal static Error NotSignedIn()
		{
			return new Error(ERROR_NOT_SIGNED_IN, "No user is signed in");
		}

		internal static Error BadParams(string what)
		{
			return new Error(ERROR_BAD_PARAMS, "Bad parameters: " + what);
		}

		// Registers the user (grade 2) and links a Facebook account when the parameters carry one.
		internal static void Register(Dictionary<string, string> p, bool withFacebook)
		{
			if (user.grade < 2)
			{
				user.grade = 2;
			}
			string firstName = Get(p, "FIRST_NAME");
			user.nickname = string.IsNullOrEmpty(firstName) ? "Player" : firstName;
			if (withFacebook)
			{
				facebookId = Get(p, "FACEBOOK_ID") ?? "";
			}
		}

		// LOGIN_TYPE guest, establish_session or none signs in the stand-in user as it is (a new one is a
		// guest); ixdalor and facebook sign in a registered user, facebook linking the Facebook id.
		public static void executeLoginWithParams(List<string> keys, List<string> values, executeLoginWithParams_onCompleteCallback onComplete)
		{
			Dictionary<string, string> p = ToParams(keys, values);
			if (p == null)
			{
				onComplete(CancelableAPIStatus.CancelableAPIStatusError, BadParams("keys and values differ"));
				return;
			}
			string type = Get(p, "LOGIN_TYPE");
			if (user == null)
			{
				user = new User();
				user.id = "100001";
				user.nickname = "Guest";
				user.grade = 1;
			}
			if (type == "ixdalor")
			{
				Ixdalor.ShowDialog();
				Register(p, false);
			}
			else if (type == "facebook")
			{
				Register(p, true);
			}
			onComplete(CancelableAPIStatus.CancelableAPIStatusSuccess, null);
		}

		static void SocialAccount(out List<string> keys, out List<string> values)
		{
			keys = new List<string>();
			values = new List<string>();
			if (user != null && facebookId != null)
			{
				keys.Add("facebookId");
				values.Add(facebookId);
			}
		}

		// Lists the linked accounts; empty when none (or signed out).
		public static void getSocialAccount(getSocialAccount_onCompleteCallback onComplete)
		{
			List<string> keys;
			List<string> values;
			SocialAccount(out keys, out values);
			onComplete(SimpleAPIStatus.SimpleAPIStatusSuccess, null, keys, values);
		}

		public static void syncSocialAccountWithParams(List<string> keys, List<string> values, syncSocialAccountWithParams_onCompleteCallback onComplete)
		{
			Dictionary<string, string> p = ToParams(keys, values);
			Error error = null;
			if (user == null)
			{
				error = NotSignedIn();
			}
			else if (p == null || Get(p, "SOCIAL_ACCOUNT_TYPE") != "facebook")
			{
				error = BadParams("SOCIAL_ACCOUNT_TYPE");
			}
			if (error != null)
			{
				onComplete(SimpleAPIStatus.SimpleAPIStatusError, error, null, null);
				return;
			}
			facebookId = Get(p, "FACEBOOK_ID") ?? "";
			List<string> accountKeys;
			List<string> accountValues;
			SocialAccount(out accountKeys, out accountValues);
			onComplete(SimpleAPIStatus.SimpleAPIStatusSuccess, null, accountKeys, accountValues);
		}

		public static void executeLogout(executeLogout_onCompleteCallback onComplete)
		{
			User old = user;
			user = null;
			facebookId = null;
			if (old != null)
			{
				Auth.NotifyLogout(old);
			}
			onComplete(SimpleAPIStatus.SimpleAPIStatusSuccess, null);
		}

		// The stand-in has no bank or community screens: each opens and closes at once.
		public static void openBankDialog()
		{
			Ixdalor.ShowDialog();
		}

		public static void showCommunityUI()
		{
			Ixdalor.ShowDialog();
		}

		public static void getCurrentBalance(getCurrentBalance_onCompleteCallback onComplete)
		{
			if (user == null)
			{
				onComplete(SimpleAPIStatus.SimpleAPIStatusError, NotSignedIn(), "ASC", "", 0);
				return;
			}
			onComplete(SimpleAPIStatus.SimpleAPIStatusSuccess, null, "ASC", "", balance);
		}

		// The bank's purchase screen shows the player the item and the outcome. Unpaid: fails unless a test
		// allowed purchases; then the item's price is added to the balance.
		public static void purchaseASCItem(ItemData item, purchaseASCItem_onCompleteCallback onComplete)
		{
			Error error = null;
			if (item == null)
			{
				error = BadParams("no item");
			}
			else if (user == null)
			{
				error = NotSignedIn();
			}
			else
			{
				Ixdalor.ShowDialog();
			}
			if (error == null && !purchasesAllowed)
			{
				error = new Error(ERROR_NOT_PAID, "The stand-in bank takes no payment");
			}
			if (error != null)
			{
				onComplete(CancelableAPIStatus.CancelableAPIStatusError, error);
				return;
			}
			balance += (int)item.price;
			onComplete(CancelableAPIStatus.CancelableAPIStatusSuccess, null);
		}

		public static void getASCItems(getASCItems_onCompleteCallback onComplete)
		{
			onComplete(SimpleAPIStatus.SimpleAPIStatusSuccess, null, Catalog());
		}

		public static void pauseWebViewCoreThread()
		{
			// the stand-in has no web view
		}

		public static void resumeWebViewCoreThread()
		{
			// the stand-in has no web view
		}
	}
}
