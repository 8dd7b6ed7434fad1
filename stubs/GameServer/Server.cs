// Stand-in for the game's server: an HttpListener on 127.0.0.1 that answers the endpoints the client calls in the
// client's envelope (success or reason.code; current_version, current_hash, server_ts, client_md_url, level_url,
// result; user, energy, mounts; Set-Cookie), checks the OAuth 1.0a HMAC-SHA1 sign-in and the SHA-1 signed bodies,
// changes the player's state from what each request carries, and serves the content DB and the zipped level file.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class Server
	{
		// appended by the client to a signed body's content before hashing it (SessionManager.SignedRequest)
		public const string SigningSalt = "SIGNING_SALT_PLACEHOLDER";

		public PlayerState Player = new PlayerState();
		// each request is printed here when set
		public TextWriter Log;
		// switches for tests: every API call answers Maintenance (with this message) or BinaryUpdateRequired;
		// the next FailNextRequests requests answer HTTP 503
		public string Maintenance;
		public bool UpdateRequired;
		public int FailNextRequests;

		static readonly byte[] Avatar = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

		HttpListener listener;
		Thread thread;
		Content content;
		string oauthKey;
		string oauthSecret;
		Dictionary<string, Session> sessions = new Dictionary<string, Session>();
		int transactions;
		// the zipped dataDir/levels.json and its path on this server, "/levels/<n>/level.json.zip" (n from the file's
		// MD5), or null when the file does not exist; the client fetches level_url + ".zip"
		byte[] levelZip;
		string levelPath;

		class Session
		{
			public string Id;
			public string Token;
		}

		// a refused call, answered with success false and reason {code, message}
		class Refusal : Exception
		{
			public string Code;
			public int Status;

			public Refusal(string code, string message, int status = 200) : base(message)
			{
				Code = code;
				Status = status;
			}
		}

		class Call
		{
			public HttpListenerRequest Http;
			public string Method;
			public string Path;
			public string Body;
			public Session Session;
			public JsonData Top = Json.Obj();
		}

		public string Url { get; private set; }

		// Builds the content DB from dataDir/content.sql, reads the OAuth key and secret from dataDir/settings.json and
		// listens on 127.0.0.1:port (0 = a free port) before it returns.
		public static Server Start(int port, string dataDir)
		{
			Server s = new Server();
			s.content = Content.Build(Path.Combine(dataDir, "content.sql"));
			string levelFile = Path.Combine(dataDir, "levels.json");
			if (File.Exists(levelFile))
			{
				byte[] text = File.ReadAllBytes(levelFile);
				using (MemoryStream ms = new MemoryStream())
				{
					using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
					{
						using (Stream entry = zip.CreateEntry("levels.json").Open())
						{
							entry.Write(text, 0, text.Length);
						}
					}
					s.levelZip = ms.ToArray();
				}
				s.levelPath = "/levels/" + Convert.ToHexString(MD5.HashData(text), 0, 4).ToLowerInvariant() + "/level.json.zip";
			}
			JsonData settings = Json.Parse(File.ReadAllText(Path.Combine(dataDir, "settings.json")));
			s.oauthKey = Json.Str(settings, "oauthKey");
			s.oauthSecret = Json.Str(settings, "oauthKeySecret");
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			s.Url = "http://127.0.0.1:" + port;
			s.listener = new HttpListener();
			s.listener.Prefixes.Add(s.Url + "/");
			s.listener.Start();
			s.thread = new Thread(s.Loop);
			s.thread.IsBackground = true;
			s.thread.Start();
			return s;
		}

		public void Stop()
		{
			listener.Close();
			thread.Join(5000);
		}

		// later calls answer SessionExpired until the client signs in again
		public void ExpireSessions()
		{
			lock (Player)
			{
				sessions.Clear();
			}
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					lock (Player)
					{
						Answer(ctx);
					}
				}
				catch (Exception e)
				{
					if (Log != null)
					{
						Log.WriteLine("error: " + e);
					}
					ctx.Response.Abort();
				}
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			Call call = new Call();
			call.Http = ctx.Request;
			call.Method = ctx.Request.HttpMethod;
			call.Path = ctx.Request.Url.AbsolutePath;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
			{
				call.Body = reader.ReadToEnd();
			}
			int status = 200;
			string type = "application/json";
			byte[] bytes = null;
			if (FailNextRequests > 0)
			{
				FailNextRequests--;
				status = 503;
			}
			else if (call.Path == "/content.db")
			{
				bytes = content.Bytes;
				type = "application/octet-stream";
			}
			else if (call.Path.StartsWith("/levels/"))
			{
				bytes = call.Path == levelPath ? levelZip : null;
				status = bytes == null ? 404 : 200;
				type = "application/zip";
			}
			else if (call.Path.StartsWith("/avatar/"))
			{
				bytes = Avatar;
				type = "image/png";
			}
			else
			{
				bytes = Encoding.UTF8.GetBytes(Api(call, out status).ToJson());
				if (call.Session != null)
				{
					ctx.Response.AddHeader("Set-Cookie", "session=" + call.Session.Id);
				}
			}
			if (Log != null)
			{
				string body = call.Body.Length > 300 ? call.Body.Substring(0, 300) + "..." : call.Body;
				Log.WriteLine(call.Method + " " + ctx.Request.Url.PathAndQuery + " " + body + " -> " + status);
			}
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			bytes = bytes ?? new byte[0];
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		JsonData Api(Call call, out int status)
		{
			status = 200;
			JsonData reply;
			try
			{
				if (UpdateRequired)
				{
					throw new Refusal("BinaryUpdateRequired", "A new version of the game is available.");
				}
				if (Maintenance != null)
				{
					throw new Refusal("Maintenance", Maintenance);
				}
				call.Session = FindSession(call);
				JsonData result = Route(call);
				reply = call.Top;
				reply["success"] = true;
				reply["result"] = result;
			}
			catch (Refusal r)
			{
				status = r.Status;
				JsonData reason = Json.Obj();
				reason["code"] = r.Code;
				reason["message"] = r.Message;
				if (r.Code == "BinaryUpdateRequired")
				{
					reason["title"] = "Update needed";
					reason["buttonTitle"] = "Update";
					reason["updateUrl"] = Url + "/update";
				}
				reply = Json.Obj();
				reply["success"] = false;
				reply["reason"] = reason;
			}
			reply["current_version"] = content.Version;
			reply["current_hash"] = content.Hash;
			reply["server_ts"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			reply["client_md_url"] = Url + "/content.db";
			if (levelPath != null)
			{
				reply["level_url"] = Url + levelPath.Substring(0, levelPath.Length - 4);
			}
			return reply;
		}

		Session FindSession(Call call)
		{
			string cookie = call.Http.Headers["Cookie"];
			foreach (string part in (cookie ?? "").Split(';'))
			{
				Session s;
				string[] kv = part.Trim().Split('=');
				if (kv.Length == 2 && kv[0] == "session" && sessions.TryGetValue(kv[1], out s))
				{
					return s;
				}
			}
			return null;
		}

		JsonData Route(Call call)
		{
			string p = call.Path;
			if (p == "/OAuth/request_temp_token")
			{
				return TempToken(call);
			}
			if (p == "/OAuth/req_token")
			{
				return Login(call);
			}
			if (p == "/echo")
			{
				JsonData echo = Json.Obj();
				string message;
				Form(call).TryGetValue("message", out message);
				echo["message"] = call.Method == "POST" ? Json.Str(Signed(call), "message") : message;
				return echo;
			}
			if (call.Session == null)
			{
				throw new Refusal("SessionExpired", "No session");
			}
			if (call.Method == "PUT" && p.StartsWith("/purchases/"))
			{
				return Purchase(call, Json.Parse(call.Body));
			}
			switch (call.Method + " " + p)
			{
				case "POST /analytics/report":
					Player.Analytics.Add(Signed(call).ToJson());
					return Json.Obj();
				case "GET /api/getuser":
					return UserReply(call);
				case "GET /api/userMissions":
					return Json.Obj("userMissions", Player.MissionsJson());
				case "GET /api/userMounts":
					return Json.Obj("userMounts", Player.MountsJson());
				case "GET /api/userItems":
					return Json.Obj("userItems", Player.ItemsJson());
				case "POST /api/userItems":
					// {item_id}: one of the player's items is used
					string used = Json.Str(Json.Parse(call.Body), "item_id");
					if (used != null)
					{
						Player.AddItem(used, -1);
					}
					return Json.Obj();
				case "GET /api/userCreatures":
					return Json.Obj("userCreatures", Player.PetsJson());
				case "POST /api/userMounts/select":
					return SelectMount(Json.Parse(call.Body));
				case "POST /api/userCreatures/select":
					return SelectPets(Json.Parse(call.Body));
				case "GET /api/userRewards":
					return Json.Obj("rewards", Player.RewardsJson());
				case "POST /api/userRewards/redeem":
					return Redeem(Signed(call), false);
				case "POST /api/userRewards/asc_redeem":
					return Redeem(Signed(call), true);
				case "POST /api/userRewards/give":
					return Give(Signed(call));
				case "POST /api/runstart":
					return RunStart(Signed(call));
				case "POST /api/runcontinue":
					Signed(call);
					Player.Continues++;
					return Json.Obj("user", Player.UserJson(true));
				case "POST /api/runresult":
					return RunResult(call, Signed(call));
				case "POST /api/user/seeMap":
					Player.MapSeen = Json.Flag(Signed(call), "success");
					return Json.Obj();
				case "GET /api/notice":
					return Json.Obj("notices", Player.NoticesJson());
				case "GET /api/groupranking":
					return Ranking();
				case "GET /getNonPlayingFriends":
					return Friends(false);
				case "GET /friend/get_mission_status":
					return Friends(true);
				case "POST /friend/give_invite_rewards":
					return InviteRewards(Signed(call));
				case "POST /setFBCredentials":
					return SetFacebook(Signed(call));
				case "POST /bank/create_transaction":
					Signed(call);
					JsonData tx = Json.Obj();
					tx["success"] = true;
					tx["transaction_id"] = "tx" + (++transactions);
					return tx;
				case "POST /room":
					return Json.Obj();
			}
			throw new Refusal("API", "Unknown endpoint " + call.Method + " " + p, 404);
		}

		// a signed body {"content": "<inner JSON>", "hash": sha1(inner + salt)}: the inner JSON, or a refusal
		static JsonData Signed(Call call)
		{
			JsonData outer = Json.Parse(call.Body);
			string inner = Json.Str(outer, "content");
			string hash = Json.Str(outer, "hash");
			JsonData body = inner == null ? null : Json.Parse(inner);
			if (body == null || hash == null || !string.Equals(hash, Sha1Hex(inner + SigningSalt), StringComparison.OrdinalIgnoreCase))
			{
				throw new Refusal("API", "Bad signature");
			}
			return body;
		}

		static string Sha1Hex(string text)
		{
			return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		// the user, energy and mounts fields that update the client's profile
		JsonData UserReply(Call call)
		{
			call.Top["user"] = Player.UserJson(true);
			call.Top["energy"] = Player.EnergyJson();
			call.Top["mounts"] = Player.MountsJson();
			return Json.Obj();
		}

		JsonData TempToken(Call call)
		{
			if (!VerifyOAuth(call, OAuthParams(call)))
			{
				throw new Refusal("API", "Bad OAuth signature");
			}
			Session s = new Session();
			s.Id = Guid.NewGuid().ToString("N");
			s.Token = Guid.NewGuid().ToString("N");
			sessions[s.Id] = s;
			call.Session = s;
			call.Top["oauth_token"] = s.Token;
			return Json.Obj();
		}

		// body facebookToken=..&oauth_verifier=<userId>-<first 16 hex of SHA-1(token + ":" + userId)>
		JsonData Login(Call call)
		{
			string token;
			Dictionary<string, string> oauth = OAuthParams(call);
			oauth.TryGetValue("oauth_token", out token);
			foreach (Session s in sessions.Values)
			{
				if (s.Token == token)
				{
					call.Session = s;
				}
			}
			if (call.Session == null || !VerifyOAuth(call, oauth))
			{
				throw new Refusal("API", "Bad OAuth token or signature");
			}
			Dictionary<string, string> form = Form(call);
			string verifier;
			string facebookToken;
			form.TryGetValue("oauth_verifier", out verifier);
			int dash = verifier == null ? -1 : verifier.LastIndexOf('-');
			string userId = dash > 0 ? verifier.Substring(0, dash) : null;
			if (userId == null || verifier.Substring(dash + 1) != Sha1Hex(token + ":" + userId).Substring(0, 16))
			{
				throw new Refusal("API", "Bad verifier");
			}
			string configHash = call.Http.Headers["zoolander-config-hash"];
			if (!string.IsNullOrEmpty(configHash) && configHash != content.Hash)
			{
				throw new Refusal("DataModelUpdateRequired", "");
			}
			long ixdalorId;
			if (long.TryParse(userId, out ixdalorId))
			{
				Player.IxdalorId = ixdalorId;
			}
			if (form.TryGetValue("facebookToken", out facebookToken) && facebookToken != "")
			{
				Player.FacebookToken = facebookToken;
			}
			return UserReply(call);
		}

		// the OAuth parameters of the Authorization header (or of the query)
		static Dictionary<string, string> OAuthParams(Call call)
		{
			Dictionary<string, string> p = new Dictionary<string, string>();
			string header = call.Http.Headers["Authorization"];
			if (header != null && header.StartsWith("OAuth ", StringComparison.OrdinalIgnoreCase))
			{
				foreach (string part in header.Substring(6).Split(','))
				{
					int eq = part.IndexOf('=');
					if (eq > 0)
					{
						p[Uri.UnescapeDataString(part.Substring(0, eq).Trim())] = Uri.UnescapeDataString(part.Substring(eq + 1).Trim().Trim('"'));
					}
				}
			}
			foreach (KeyValuePair<string, string> kv in Pairs(call.Http.Url.Query.TrimStart('?')))
			{
				if (kv.Key.StartsWith("oauth_") && !p.ContainsKey(kv.Key))
				{
					p[kv.Key] = kv.Value;
				}
			}
			return p;
		}

		// OAuth 1.0a HMAC-SHA1 with the app key and secret and an empty token secret; the form body's parameters
		// may or may not be part of the signed ones
		bool VerifyOAuth(Call call, Dictionary<string, string> oauth)
		{
			string signature;
			string key;
			if (!oauth.TryGetValue("oauth_signature", out signature) || !oauth.TryGetValue("oauth_consumer_key", out key) || key != oauthKey)
			{
				return false;
			}
			List<KeyValuePair<string, string>> ps = new List<KeyValuePair<string, string>>();
			foreach (KeyValuePair<string, string> kv in oauth)
			{
				if (kv.Key != "oauth_signature" && kv.Key != "realm")
				{
					ps.Add(kv);
				}
			}
			foreach (KeyValuePair<string, string> kv in Pairs(call.Http.Url.Query.TrimStart('?')))
			{
				if (!kv.Key.StartsWith("oauth_"))
				{
					ps.Add(kv);
				}
			}
			string url = call.Http.Url.GetLeftPart(UriPartial.Path);
			if (OAuthSignature(call.Method, url, ps) == signature)
			{
				return true;
			}
			ps.AddRange(Pairs(call.Body));
			return OAuthSignature(call.Method, url, ps) == signature;
		}

		string OAuthSignature(string method, string url, List<KeyValuePair<string, string>> ps)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> kv in ps)
			{
				pairs.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
			}
			pairs.Sort(StringComparer.Ordinal);
			string text = method.ToUpperInvariant() + "&" + Uri.EscapeDataString(url) + "&" + Uri.EscapeDataString(string.Join("&", pairs));
			using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(Uri.EscapeDataString(oauthSecret ?? "") + "&")))
			{
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
			}
		}

		// k=v&.. pairs (form or query); JSON text gives none
		static List<KeyValuePair<string, string>> Pairs(string text)
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			if (string.IsNullOrEmpty(text) || text.TrimStart().StartsWith("{"))
			{
				return list;
			}
			foreach (string part in text.Split('&'))
			{
				int eq = part.IndexOf('=');
				string k = eq < 0 ? part : part.Substring(0, eq);
				string v = eq < 0 ? "" : part.Substring(eq + 1);
				if (k != "")
				{
					list.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(k.Replace('+', ' ')), Uri.UnescapeDataString(v.Replace('+', ' '))));
				}
			}
			return list;
		}

		static Dictionary<string, string> Form(Call call)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			List<KeyValuePair<string, string>> all = Pairs(call.Http.Url.Query.TrimStart('?'));
			all.AddRange(Pairs(call.Body));
			foreach (KeyValuePair<string, string> kv in all)
			{
				form[kv.Key] = kv.Value;
			}
			return form;
		}

		// {"currency": "gems"|"diamonds", "shop": "mount"|"item"|"gacha"|"energy"|"gold", "mission_id", "sku",
		// "transaction_id"}: sku is a shop row's object_id (or id), or a gacha id; the row's payment_type says
		// what is spent (2 coins, 1 diamonds, 0 real money through the bank)
		JsonData Purchase(Call call, JsonData body)
		{
			string sku = Json.Str(body, "sku");
			JsonData changes = Json.Arr();
			if (Json.Str(body, "shop") == "gacha")
			{
				Dictionary<string, string> gacha = content.Find("gacha", "id", sku);
				if (gacha == null)
				{
					throw new Refusal("API", "Unknown gacha " + sku);
				}
				Pay(Content.Int(gacha, "payment_type"), Content.Int(gacha, "price1"), changes);
				string creature = null;
				foreach (Dictionary<string, string> row in content.Rows("creature"))
				{
					if (creature == null || (Player.FindPet(row["id"]) == null && Player.FindPet(creature) != null))
					{
						creature = row["id"];
					}
				}
				Player.Deliver(5, creature, 1, 0, changes);
			}
			else
			{
				Dictionary<string, string> shop = content.Find("shop", "object_id", sku) ?? content.Find("shop", "id", sku);
				if (shop == null)
				{
					throw new Refusal("API", "Unknown shop item " + sku);
				}
				Pay(Content.Int(shop, "payment_type"), Content.Int(shop, "price"), changes);
				Player.Deliver(Content.Int(shop, "object_type"), shop["object_id"], Content.Int(shop, "num"), 0, changes);
				foreach (Dictionary<string, string> bundle in content.Rows("shop_bundle"))
				{
					if (bundle["shop_id"] == shop["id"])
					{
						Player.AddItem(bundle["bundled_id"], Content.Int(bundle, "bundled_num"));
					}
				}
			}
			// coin travels as a delta in changes, so the user object goes without it
			call.Top["user"] = Player.UserJson(false);
			call.Top["energy"] = Player.EnergyJson();
			return Json.Obj("changes", changes);
		}

		void Pay(int paymentType, int price, JsonData changes)
		{
			if (paymentType == 2)
			{
				if (Player.Coin < price)
				{
					throw new Refusal("API", "NotEnoughCoins");
				}
				Player.Coin -= price;
				changes.Add(Json.Obj("coin", -price));
			}
			else if (paymentType == 1)
			{
				if (Player.Diamonds < price)
				{
					throw new Refusal("API", "NotEnoughDiamonds");
				}
				Player.Diamonds -= price;
			}
		}

		JsonData SelectMount(JsonData body)
		{
			string id = Json.Str(body, "mount_id") ?? "";
			if (id != "" && !Player.Mounts.Contains(id))
			{
				throw new Refusal("API", "Mount not owned: " + id);
			}
			Player.SelectedMount = id;
			return Json.Obj();
		}

		JsonData SelectPets(JsonData body)
		{
			List<string> ids = new List<string>();
			JsonData list = Json.Get(body, "creature_ids");
			for (int i = 0; list != null && list.IsArray && i < list.Count; i++)
			{
				ids.Add(Json.Text(list[i]));
				if (Player.FindPet(Json.Text(list[i])) == null)
				{
					throw new Refusal("API", "Creature not owned: " + Json.Text(list[i]));
				}
			}
			foreach (PlayerState.Pet pet in Player.Pets)
			{
				pet.Selected = ids.Contains(pet.Id);
			}
			return Json.Obj();
		}

		// {"rewardIds": [inbox message ids]}: delivers each message's reward and removes it from the inbox
		JsonData Redeem(JsonData body, bool asc)
		{
			int energy = 0;
			int amount = 0;
			JsonData ids = Json.Get(body, "rewardIds");
			for (int i = 0; ids != null && ids.IsArray && i < ids.Count; i++)
			{
				string id = Json.Text(ids[i]);
				PlayerState.Message m = Player.Inbox.Find(delegate(PlayerState.Message x) { return "" + x.Id == id; });
				if (m == null)
				{
					continue;
				}
				Player.Inbox.Remove(m);
				Dictionary<string, string> reward = content.Find("reward", "id", "" + m.RewardId);
				if (reward == null)
				{
					continue;
				}
				int type = Content.Int(reward, "object_type");
				int value = Content.Int(reward, "value");
				energy += type == 9 ? value : 0;
				amount += type == 8 ? value : 0;
				Player.Deliver(type, reward["object_id"], value, Content.Int(reward, "equivalent_value"), null);
			}
			if (asc)
			{
				return Json.Obj("amount", amount);
			}
			JsonData r = Json.Obj();
			r["coin"] = Player.Coin;
			r["items"] = Player.ItemsJson();
			r["mounts"] = Player.MountsJson();
			r["creatures"] = Player.PetsJson();
			r["energy"] = energy;
			return r;
		}

		// {"reward_id": n} or {"rewardIds": [..]}, optional "origin": new inbox messages
		JsonData Give(JsonData body)
		{
			JsonData ids = Json.Get(body, "rewardIds");
			List<string> list = new List<string>();
			for (int i = 0; ids != null && ids.IsArray && i < ids.Count; i++)
			{
				list.Add(Json.Text(ids[i]));
			}
			if (Json.Str(body, "reward_id") != null)
			{
				list.Add(Json.Str(body, "reward_id"));
			}
			foreach (string id in list)
			{
				if (content.Find("reward", "id", id) == null)
				{
					throw new Refusal("API", "Unknown reward " + id);
				}
				Player.AddMessage(int.Parse(id), Json.Str(body, "origin") ?? "", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 1000);
			}
			return Json.Obj("rewards", Player.RewardsJson());
		}

		// {"mission": {"id"}}: a run spends one energy
		JsonData RunStart(JsonData body)
		{
			string id = Json.Str(Json.Get(body, "mission"), "id");
			if (content.Find("mission", "id", id) == null)
			{
				throw new Refusal("API", "Unknown mission " + id);
			}
			if (Player.Energy < 1)
			{
				throw new Refusal("API", "NotEnoughEnergy");
			}
			Player.Energy--;
			return Json.Obj("energy", Player.EnergyJson());
		}

		// {coin, distance, score, items: [used item ids], mission {id, stars, value}, analytics {.., creatures [{creature_id, ap}]}}
		JsonData RunResult(Call call, JsonData body)
		{
			int score = Json.Int(body, "score");
			Player.Coin += Math.Max(0, Json.Int(body, "coin"));
			Player.HighScore = Math.Max(Player.HighScore, score);
			Player.TotalDistance += Json.Real(body, "distance");
			Player.NumPlayed++;
			JsonData items = Json.Get(body, "items");
			for (int i = 0; items != null && items.IsArray && i < items.Count; i++)
			{
				Player.AddItem(Json.Text(items[i]), -1);
			}
			JsonData mission = Json.Get(body, "mission");
			int id = Json.Int(mission, "id");
			int stars = Json.Int(mission, "stars");
			if (id > 0)
			{
				Player.MissionStars["" + id] = Math.Max(stars, Player.Stars("" + id));
				int best;
				Player.MissionScores.TryGetValue("" + id, out best);
				Player.MissionScores["" + id] = Math.Max(best, score);
				// a mission first cleared moves the reached mission on and gives the energy the results screen shows
				if (stars > 0 && id > Player.ReachedMission)
				{
					Player.ReachedMission = id;
					Player.Energy++;
				}
			}
			JsonData creatures = Json.Get(Json.Get(body, "analytics"), "creatures");
			for (int i = 0; creatures != null && creatures.IsArray && i < creatures.Count; i++)
			{
				PlayerState.Pet pet = Player.FindPet(Json.Str(creatures[i], "creature_id"));
				if (pet != null)
				{
					pet.Ap = Json.Int(creatures[i], "ap");
				}
			}
			return UserReply(call);
		}

		JsonData FriendJson(string id, string nickname)
		{
			JsonData f = Json.Obj();
			f["id"] = id;
			f["nickname"] = nickname;
			f["avatar_url"] = Url + "/avatar/" + id + ".png";
			return f;
		}

		// playing friends with their mission status, or the friends not playing and not yet invited
		JsonData Friends(bool playing)
		{
			JsonData list = Json.Arr();
			int invited = 0;
			foreach (PlayerState.Friend f in Player.Friends)
			{
				invited += f.Invited ? 1 : 0;
				if (f.Playing == playing && !f.Invited)
				{
					JsonData e = FriendJson(f.Id, f.Nickname);
					if (playing)
					{
						e["mission_id"] = f.MissionId;
						e["mission_stars"] = f.MissionStars;
					}
					else
					{
						e["rank"] = 0;
						e["score"] = 0;
						e["status"] = 0;
					}
					list.Add(e);
				}
			}
			JsonData r = Json.Obj("friends", list);
			r["invited_count"] = invited;
			return r;
		}

		// the player and the playing friends by high score
		JsonData Ranking()
		{
			List<PlayerState.Friend> all = Player.Friends.FindAll(delegate(PlayerState.Friend f) { return f.Playing; });
			PlayerState.Friend me = new PlayerState.Friend();
			me.Id = Player.FacebookId != "" ? Player.FacebookId : "" + Player.IxdalorId;
			me.Nickname = Player.Nickname;
			me.Score = Player.HighScore;
			all.Add(me);
			all.Sort(delegate(PlayerState.Friend a, PlayerState.Friend b) { return b.Score.CompareTo(a.Score); });
			JsonData list = Json.Arr();
			for (int i = 0; i < all.Count; i++)
			{
				JsonData e = FriendJson(all[i].Id, all[i].Nickname);
				e["score"] = all[i].Score;
				e["rank"] = i + 1;
				e["status"] = 0;
				list.Add(e);
			}
			return Json.Obj("ranking", list);
		}

		// any array of friend ids in the body: those friends count as invited; each friend-invite reward
		// (reward_type 1) whose threshold the count reaches is given once
		JsonData InviteRewards(JsonData body)
		{
			List<JsonData> lists = new List<JsonData>();
			if (body.IsArray)
			{
				lists.Add(body);
			}
			foreach (string key in body.IsObject ? body.Keys : new List<string>())
			{
				lists.Add(body[key]);
			}
			foreach (JsonData ids in lists)
			{
				for (int i = 0; ids != null && ids.IsArray && i < ids.Count; i++)
				{
					string id = Json.Text(ids[i]);
					PlayerState.Friend f = Player.Friends.Find(delegate(PlayerState.Friend x) { return x.Id == id; });
					if (f == null)
					{
						f = new PlayerState.Friend();
						f.Id = id;
						f.Nickname = id;
						Player.Friends.Add(f);
					}
					f.Invited = true;
				}
			}
			int invited = Player.Friends.FindAll(delegate(PlayerState.Friend x) { return x.Invited; }).Count;
			JsonData rewards = Json.Arr();
			foreach (Dictionary<string, string> row in content.Rows("reward"))
			{
				if (Content.Int(row, "reward_type") == 1 && Content.Int(row, "threshold") <= invited && !Player.InviteRewardsGiven.Contains(row["id"]))
				{
					Player.InviteRewardsGiven.Add(row["id"]);
					Player.Deliver(Content.Int(row, "object_type"), row["object_id"], Content.Int(row, "value"), Content.Int(row, "equivalent_value"), null);
					JsonData e = Json.Obj();
					e["object_type"] = Content.Int(row, "object_type");
					e["object_id"] = Content.Int(row, "object_id");
					e["value"] = Content.Int(row, "value");
					e["invite_num"] = Content.Int(row, "threshold");
					rewards.Add(e);
				}
			}
			JsonData r = Json.Obj("rewards", rewards);
			r["invited_count"] = invited;
			return r;
		}

		JsonData SetFacebook(JsonData body)
		{
			Player.FacebookId = Json.Str(body, "facebook_id") ?? Json.Str(body, "id") ?? Player.FacebookId;
			Player.FacebookToken = Json.Str(body, "facebook_token") ?? Json.Str(body, "token") ?? Player.FacebookToken;
			return Json.Obj();
		}
	}
}
