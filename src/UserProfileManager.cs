using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds the player's UserProfile, applies the server's user, energy and mount updates to it and
/// keeps a copy on the device (LocalUserProfileManager, key "common"), read back on first use.
/// </summary>
public class UserProfileManager : Singleton<UserProfileManager>
{
	public delegate void UpdatedCallback(UserProfile userProfile);

	/// <summary>
	/// Raised after each update from the server's user object.
	/// </summary>
	public event UpdatedCallback Updated;

	private const string CACHE_KEY = "common";
	private UserProfile userProfile;

	public UserProfile UserProfile
	{
		get
		{
			if (userProfile == null)
			{
				userProfile = LoadCachedUserProfile();
			}
			return userProfile;
		}
	}

	public void UpdateUserProfileData(JsonObject user)
	{
		UpdateUserProfileData(user, null, null);
	}

	/// <summary>
	/// Applies the user object and, when given, the energy object; then caches, raises Updated
	/// and calls done.
	/// </summary>
	public void UpdateUserProfileData(JsonObject user, JsonObject energy, Action done)
	{
		UserProfile.SetProfileData(user);
		if (energy != null)
		{
			UserProfile.SetEnergySource(energy);
		}
		CacheUserProfile();
		if (Updated != null)
		{
			Updated(UserProfile);
		}
		if (done != null)
		{
			done();
		}
	}

	public void UpdateMountInventory(List<JsonObject> mounts)
	{
		UserProfile.SetMountJSON(mounts);
		CacheUserProfile();
	}

	public void CacheUserProfile()
	{
		Singleton<LocalUserProfileManager>.instance.Init();
		Singleton<LocalUserProfileManager>.instance.AddData<string>(CACHE_KEY, JsonMapper.ToJson(UserProfile));
	}

	/// <summary>
	/// Spends the energy a mission costs; false, spending nothing, when there is not enough.
	/// </summary>
	public bool UseEnergyForMission(int energy)
	{
		if (UserProfile.Energy < energy)
		{
			return false;
		}
		UserProfile.AddEnergy(-energy);
		return true;
	}

	/// <summary>
	/// The energy given back for clearing a mission for the first time.
	/// </summary>
	public void GiftEnergyForMission(int energy)
	{
		UserProfile.AddEnergy(energy);
	}

	private UserProfile LoadCachedUserProfile()
	{
		Singleton<LocalUserProfileManager>.instance.Init();
		string cached = Singleton<LocalUserProfileManager>.instance.GetData<string>(CACHE_KEY);
		if (!string.IsNullOrEmpty(cached))
		{
			try
			{
				return JsonMapper.ToObject<UserProfile>(cached);
			}
			catch (Exception e)
			{
				Log.Warning("Cached user profile not read: {0}", e.Message);
			}
		}
		return new UserProfile();
	}
}
