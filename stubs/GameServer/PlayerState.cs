// Stand-in for the game's server: the one player's state, kept in memory from plain initial values, and its JSON
// in the shapes the client reads (user, energy, userMissions, userItems, userCreatures, userMounts, rewards, notices).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	public class PlayerState
	{
		public class Pet
		{
			public string Id;
			public int Ap;
			public bool Selected;
		}

		// an inbox entry: reward_id names a row of the content DB's reward table
		public class Message
		{
			public int Id;
			public int RewardId;
			public long AvailableAt;
			public string Origin = "";
			public string Url = "";
		}

		public class Friend
		{
			public string Id;
			public string Nickname;
			public bool Playing;
			public int MissionId;
			public int MissionStars;
			public int Score;
			public bool Invited;
		}

		public string Id = "000000000000000000000001";
		public long IxdalorId;
		public string Nickname = "player";
		public string FacebookId = "";
		public string FacebookToken = "";
		public int Coin = 1000;
		public int Diamonds = 10;
		public int Energy = 5;
		public int MaxEnergy = 5;
		public int HighScore;
		public double TotalDistance;
		public int NumPlayed;
		public int Continues;
		public int ReachedMission;
		public bool MapSeen;
		public Dictionary<string, int> MissionStars = new Dictionary<string, int>();
		public Dictionary<string, int> MissionScores = new Dictionary<string, int>();
		public Dictionary<string, int> Items = new Dictionary<string, int>();
		public List<Pet> Pets = new List<Pet>();
		public List<string> Mounts = new List<string>();
		public string SelectedMount = "";
		public List<Message> Inbox = new List<Message>();
		public int NextMessageId = 1;
		public List<Friend> Friends = new List<Friend>();
		public List<string> InviteRewardsGiven = new List<string>();
		// the update notice /api/notice answers (none while the title is empty)
		public string NoticeTitle = "";
		public string NoticeMessage = "";
		// each analytics/report body (the inner JSON: evid, evpl)
		public List<string> Analytics = new List<string>();

		public PlayerState()
		{
			Pet pet = new Pet();
			pet.Id = "2000101";
			pet.Selected = true;
			Pets.Add(pet);
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 60000;
			AddMessage(4, "Welcome", now);
			AddMessage(3, "", now);
			AddFriend("100000000000002", "Mika", true, 2, 3, 5200);
			AddFriend("100000000000003", "Ren", true, 1, 1, 1800);
			AddFriend("100000000000004", "Sol", false, 0, 0, 0);
			AddFriend("100000000000005", "Tova", false, 0, 0, 0);
		}

		public Message AddMessage(int rewardId, string origin, long availableAt)
		{
			Message m = new Message();
			m.Id = NextMessageId++;
			m.RewardId = rewardId;
			m.Origin = origin;
			m.AvailableAt = availableAt;
			Inbox.Add(m);
			return m;
		}

		void AddFriend(string id, string nickname, bool playing, int missionId, int stars, int score)
		{
			Friend f = new Friend();
			f.Id = id;
			f.Nickname = nickname;
			f.Playing = playing;
			f.MissionId = missionId;
			f.MissionStars = stars;
			f.Score = score;
			Friends.Add(f);
		}

		public Pet FindPet(string id)
		{
			return Pets.Find(delegate(Pet p) { return p.Id == id; });
		}

		public void AddItem(string id, int num)
		{
			int have;
			Items.TryGetValue(id, out have);
			Items[id] = Math.Max(0, have + num);
		}

		public int Stars(string missionId)
		{
			int stars;
			return MissionStars.TryGetValue(missionId, out stars) ? stars : 0;
		}

		// Gives what a shop, reward or gacha row names, by object_type: 1 item, 2 mount, 5 creature, 7 coins,
		// 8 diamonds, 9 energy, 10 continue (kept as an item); a mount or creature already owned gives the
		// row's equivalent value in coins. Adds the client's "changes" entries ({coin}, {mounts}, {creatures}).
		public void Deliver(int objectType, string objectId, int num, int equivalent, JsonData changes)
		{
			if (objectType == 2 || objectType == 5)
			{
				bool owned = objectType == 2 ? Mounts.Contains(objectId) : FindPet(objectId) != null;
				if (owned)
				{
					Deliver(7, "", equivalent, 0, changes);
					return;
				}
				if (objectType == 2)
				{
					Mounts.Add(objectId);
				}
				else
				{
					Pet pet = new Pet();
					pet.Id = objectId;
					Pets.Add(pet);
				}
				Change(changes, objectType == 2 ? "mounts" : "creatures", objectId);
			}
			else if (objectType == 7)
			{
				Coin += num;
				if (num != 0)
				{
					Change(changes, "coin", num);
				}
			}
			else if (objectType == 8)
			{
				Diamonds += num;
			}
			else if (objectType == 9)
			{
				Energy += num;
			}
			else
			{
				AddItem(objectId, num);
			}
		}

		static void Change(JsonData changes, string key, JsonData value)
		{
			if (changes != null)
			{
				changes.Add(Json.Obj(key, value));
			}
		}

		public JsonData EnergyJson()
		{
			JsonData e = Json.Obj();
			e["current_energy_units"] = Energy;
			e["total_energy"] = Energy;
			e["energy_recovery_at"] = 0;
			return e;
		}

		// The user object (UserProfile.SetProfileData); without the coin field when the reply carries coin deltas.
		public JsonData UserJson(bool withCoin)
		{
			JsonData u = EnergyJson();
			u["id"] = Id;
			u["_id"] = Id;
			if (withCoin)
			{
				u["coin"] = Coin;
			}
			u["diamonds"] = Diamonds;
			u["map_seen"] = MapSeen;
			u["locale"] = "en";
			JsonData mission = Json.Obj();
			mission["id"] = ReachedMission;
			mission["stars"] = Stars("" + ReachedMission);
			JsonData stats = Json.Obj();
			stats["total_distance"] = TotalDistance;
			stats["high_score"] = HighScore;
			stats["max_energy_units"] = MaxEnergy;
			stats["num_of_played"] = NumPlayed;
			stats["mission"] = mission;
			u["stats"] = stats;
			JsonData ixdalor = Json.Obj();
			ixdalor["id"] = IxdalorId;
			ixdalor["nickname"] = Nickname;
			u["ixdalor"] = ixdalor;
			JsonData friendIds = Json.Arr();
			foreach (Friend f in Friends)
			{
				if (f.Playing)
				{
					friendIds.Add(f.Id);
				}
			}
			JsonData facebook = Json.Obj();
			facebook["id"] = FacebookId;
			facebook["token"] = FacebookToken;
			facebook["friend_ids"] = friendIds;
			u["facebook"] = facebook;
			return u;
		}

		public JsonData MissionsJson()
		{
			JsonData list = Json.Arr();
			foreach (KeyValuePair<string, int> m in MissionStars)
			{
				JsonData e = Json.Obj();
				e["mission_id"] = m.Key;
				e["stars"] = m.Value;
				int score;
				MissionScores.TryGetValue(m.Key, out score);
				e["score"] = score;
				list.Add(e);
			}
			return list;
		}

		public JsonData ItemsJson()
		{
			JsonData list = Json.Arr();
			foreach (KeyValuePair<string, int> i in Items)
			{
				JsonData e = Json.Obj();
				e["item_id"] = i.Key;
				e["quantity"] = i.Value;
				list.Add(e);
			}
			return list;
		}

		public JsonData PetsJson()
		{
			JsonData list = Json.Arr();
			foreach (Pet p in Pets)
			{
				JsonData e = Json.Obj();
				e["creature_id"] = p.Id;
				e["selected"] = p.Selected;
				e["ap"] = p.Ap;
				list.Add(e);
			}
			return list;
		}

		public JsonData MountsJson()
		{
			JsonData list = Json.Arr();
			foreach (string m in Mounts)
			{
				JsonData e = Json.Obj();
				e["mount_id"] = m;
				e["selected"] = m == SelectedMount;
				list.Add(e);
			}
			return list;
		}

		public JsonData NoticesJson()
		{
			JsonData list = Json.Arr();
			if (NoticeTitle != "")
			{
				JsonData e = Json.Obj();
				e["title"] = NoticeTitle;
				e["message"] = NoticeMessage;
				list.Add(e);
			}
			return list;
		}

		public JsonData RewardsJson()
		{
			JsonData list = Json.Arr();
			foreach (Message m in Inbox)
			{
				JsonData e = Json.Obj();
				e["id"] = m.Id;
				e["reward_id"] = m.RewardId;
				e["available_at"] = m.AvailableAt;
				e["origin"] = m.Origin;
				e["url"] = m.Url;
				list.Add(e);
			}
			return list;
		}
	}
}
