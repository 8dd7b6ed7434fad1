using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's state: what the server's user, energy, missions, items, creatures and mounts
/// replies say, and what the client changes between those replies.
/// </summary>
public class UserProfile
{
	public class Pet
	{
		public string Id;
		public int AP;
	}

	public class MissionHistoryObject
	{
		public int NumStars;
		public int Score;
	}

	/// <summary>
	/// The furthest mission cleared with at least one star (0 before any); the next one is open.
	/// </summary>
	public int ReachedMissionId;
	public int CurrencyCount;
	public int Energy;
	public int HighScore;
	public long IxdalorId;
	public bool HasSeenMap;
	public long LastUsedFreeContinue;
	public string LastSelectedMission = string.Empty;
	/// <summary>
	/// Empty when no mount is selected.
	/// </summary>
	public string SelectedMount = string.Empty;
	public string NewestPet;
	public string[] SelectedPets = new string[0];
	public string[] Mounts = new string[0];
	public Dictionary<string, int> Items = new Dictionary<string, int>();
	/// <summary>
	/// By mission id; missions never played have no entry.
	/// </summary>
	public Dictionary<string, MissionHistoryObject> MissionHistory = new Dictionary<string, MissionHistoryObject>();
	public int debugInvincible;
	public int debugStartDistance;
	public int foodCount;
	public int staminaCount;

	private List<Pet> pets = new List<Pet>();
	private Pet[] petArray;

	/// <summary>
	/// The owned pets; the array is built again after MarkPetsDirty or a change of the list.
	/// </summary>
	public Pet[] Pets
	{
		get
		{
			if (petArray == null)
			{
				petArray = pets.ToArray();
			}
			return petArray;
		}
		set
		{
			pets = new List<Pet>(value);
			petArray = null;
		}
	}

	public void MarkPetsDirty()
	{
		petArray = null;
	}

	public int GetStars(string missionId)
	{
		MissionHistoryObject mission;
		return MissionHistory.TryGetValue(missionId, out mission) ? mission.NumStars : 0;
	}

	/// <summary>
	/// Keeps the best stars and score of the mission; clearing it with a star past
	/// ReachedMissionId moves ReachedMissionId to it.
	/// </summary>
	public void SaveMissionHistory(string missionId, int stars, int score)
	{
		MissionHistoryObject mission;
		if (!MissionHistory.TryGetValue(missionId, out mission))
		{
			mission = new MissionHistoryObject();
			MissionHistory[missionId] = mission;
		}
		mission.NumStars = Math.Max(mission.NumStars, stars);
		mission.Score = Math.Max(mission.Score, score);
		int id;
		if (stars > 0 && int.TryParse(missionId, out id) && id > ReachedMissionId)
		{
			ReachedMissionId = id;
		}
	}

	public int GetPetAbilityPointsByID(string petId)
	{
		Pet pet = pets.Find(p => p.Id == petId);
		return pet == null ? 0 : pet.AP;
	}

	public void UpdatePetAP(string petId, int ap)
	{
		Pet pet = pets.Find(p => p.Id == petId);
		if (pet != null)
		{
			pet.AP = ap;
		}
	}

	public void DeselectPet(string petId)
	{
		SelectedPets = Array.FindAll(SelectedPets, id => id != petId);
	}

	/// <summary>
	/// True while the content holds a first-level creature of a kind (base type) the player owns
	/// at no level, which the shop would offer to buy.
	/// </summary>
	public bool CheckIfNewPetsToBuy()
	{
		List<CreatureDataModel> creatures;
		if (Singleton<DMAccessManager>.instance.GetAll<CreatureDataModel>(out creatures) != null || creatures == null)
		{
			return false;
		}
		List<int> ownedTypes = new List<int>();
		foreach (CreatureDataModel creature in creatures)
		{
			if (pets.Exists(p => p.Id == creature.id))
			{
				ownedTypes.Add(creature.baseType);
			}
		}
		return creatures.Exists(c => c.level == 1 && !ownedTypes.Contains(c.baseType));
	}

	public void AddCurrency(int amount)
	{
		CurrencyCount = Math.Max(0, CurrencyCount + amount);
	}

	public void AddEnergy(int amount)
	{
		Energy = Math.Max(0, Energy + amount);
	}

	public void AddItem(string itemId)
	{
		int count;
		Items.TryGetValue(itemId, out count);
		Items[itemId] = count + 1;
	}

	public void RemoveItem(string itemId)
	{
		int count;
		if (Items.TryGetValue(itemId, out count) && count > 0)
		{
			Items[itemId] = count - 1;
		}
	}

	/// <summary>
	/// The pet becomes the newest one, owned already or not.
	/// </summary>
	public void AddPet(string petId)
	{
		if (!pets.Exists(p => p.Id == petId))
		{
			Pet pet = new Pet();
			pet.Id = petId;
			pets.Add(pet);
			petArray = null;
		}
		NewestPet = petId;
	}

	public void AddMount(string mountId)
	{
		if (Array.IndexOf(Mounts, mountId) < 0)
		{
			List<string> mounts = new List<string>(Mounts);
			mounts.Add(mountId);
			Mounts = mounts.ToArray();
		}
	}

	/// <summary>
	/// Reads the server's user object: coin, stats.high_score, stats.mission.id (the mission
	/// reached), map_seen, ixdalor.id and the energy fields; absent fields keep their value.
	/// </summary>
	public void SetProfileData(JsonObject user)
	{
		if (user.Contains("coin"))
		{
			CurrencyCount = user.GetInt("coin");
		}
		if (user.Contains("map_seen"))
		{
			HasSeenMap = user.GetBoolean("map_seen");
		}
		JsonObject stats = user.GetObject("stats");
		if (stats != null)
		{
			HighScore = stats.GetIntOrDefault("high_score", HighScore);
			JsonObject mission = stats.GetObject("mission");
			if (mission != null)
			{
				ReachedMissionId = mission.GetIntOrDefault("id", ReachedMissionId);
			}
		}
		JsonObject ixdalor = user.GetObject("ixdalor");
		if (ixdalor != null && ixdalor.Contains("id"))
		{
			IxdalorId = ixdalor.GetLong("id");
		}
		SetEnergySource(user);
	}

	/// <summary>
	/// Reads current_energy_units of the server's energy object (also found in the user object).
	/// </summary>
	public void SetEnergySource(JsonObject energy)
	{
		Energy = energy.GetIntOrDefault("current_energy_units", Energy);
	}

	/// <summary>
	/// Entries {mission_id, stars[, score]} replace the history; a starred mission past
	/// ReachedMissionId moves it there.
	/// </summary>
	public void SetMissionJSON(List<JsonObject> missions)
	{
		if (missions == null)
		{
			return;
		}
		MissionHistory.Clear();
		foreach (JsonObject entry in missions)
		{
			SaveMissionHistory(entry.GetString("mission_id"), entry.GetInt("stars"), entry.GetInt("score"));
		}
	}

	/// <summary>
	/// Entries {item_id, quantity} replace the item counts.
	/// </summary>
	public void SetItemJSON(List<JsonObject> items)
	{
		if (items == null)
		{
			return;
		}
		Items.Clear();
		foreach (JsonObject entry in items)
		{
			Items[entry.GetString("item_id")] = entry.GetInt("quantity");
		}
	}

	/// <summary>
	/// Entries {creature_id, selected, ap} replace the pets and the selected pets.
	/// </summary>
	public void SetPetJSON(List<JsonObject> creatures)
	{
		if (creatures == null)
		{
			return;
		}
		List<Pet> owned = new List<Pet>();
		List<string> selected = new List<string>();
		foreach (JsonObject entry in creatures)
		{
			Pet pet = new Pet();
			pet.Id = entry.GetString("creature_id");
			pet.AP = entry.GetInt("ap");
			owned.Add(pet);
			if (entry.GetBoolean("selected"))
			{
				selected.Add(pet.Id);
			}
		}
		Pets = owned.ToArray();
		SelectedPets = selected.ToArray();
	}

	/// <summary>
	/// Entries {mount_id, selected} replace the mounts. The selected one becomes SelectedMount;
	/// without one, a selection no longer owned is cleared.
	/// </summary>
	public void SetMountJSON(List<JsonObject> mounts)
	{
		if (mounts == null)
		{
			return;
		}
		List<string> owned = new List<string>();
		string selected = null;
		foreach (JsonObject entry in mounts)
		{
			owned.Add(entry.GetString("mount_id"));
			if (entry.GetBoolean("selected"))
			{
				selected = entry.GetString("mount_id");
			}
		}
		Mounts = owned.ToArray();
		if (selected != null)
		{
			SelectedMount = selected;
		}
		else if (!owned.Contains(SelectedMount))
		{
			SelectedMount = string.Empty;
		}
	}
}
