// Game server stand-in: the in-memory player state, one per sid, seeded from data/player.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
	public class Player
	{
		// field names are the wire names (usr1110, node_head)
		public string sid = string.Empty, guid = string.Empty, name = string.Empty, support_code = string.Empty;
		public string user_code = string.Empty, continue_code = string.Empty, password = string.Empty;
		public int lid, login = 1, tutorial_count = 4, clear_quest_id, clear_quest_id_difficulty_01, lv = 1, exp, deck_display;
		public int gold, craft_point, crystal, crystal_free, action_point = 10, action_point_max = 10, action_point_gain_time;
		public int battle_type, battle_scene, agreement = 1, help = 1, maintenance = 1;
		public List<JsonObject> user_card_data = new List<JsonObject>();
		public List<JsonObject> user_deck_data = new List<JsonObject>();
		public List<JsonObject> user_item_data = new List<JsonObject>();
		public List<JsonObject> user_job_data = new List<JsonObject>();
		public List<JsonObject> user_challenge_data = new List<JsonObject>();
		public List<JsonObject> presents = new List<JsonObject>(), purchases = new List<JsonObject>();
		// stand-in state: counters for missions, read memories, claimed missions, won records, arena record, the battle on
		public Dictionary<string, int> counts = new Dictionary<string, int>(), job_wins = new Dictionary<string, int>(), exchanges = new Dictionary<string, int>();
		public List<int> memory_read = new List<int>(), missions_claimed = new List<int>();
		public List<string> records = new List<string>();
		public int point, streak, win_num, favorite_card, tutorial_gems;
		public long action_point_time;
		[JsonIgnore] public JsonObject battle;
		[JsonIgnore] public Match match;
		[JsonIgnore] public Room room;
		[JsonIgnore] public string socket_pass = string.Empty;

		static readonly JsonSerializerOptions readOptions = new JsonSerializerOptions { IncludeFields = true };
		static readonly Dictionary<string, Player> bySid = new Dictionary<string, Player>();
		static string seedText = "{}";

		// the seed as read, for node_head before an account exists
		public static Player Seed { get; private set; } = new Player();

		// reads the seed; a seed with a sid is also registered as an existing account
		public static void LoadSeed(string somePath)
		{
			seedText = File.ReadAllText(somePath);
			Seed = JsonSerializer.Deserialize<Player>(seedText, readOptions);
			if (!string.IsNullOrEmpty(Seed.sid)) Create(Seed.sid, string.IsNullOrEmpty(Seed.name) ? "Player" : Seed.name);
		}

		public static IEnumerable<Player> All => bySid.Values;

		public static Player Find(string someSid) => someSid != null && bySid.TryGetValue(someSid, out Player player) ? player : null;

		// a new account from the seed: its own copy of the lists, a new guid, support and user codes
		public static Player Create(string someSid, string someName)
		{
			Player player = JsonSerializer.Deserialize<Player>(seedText, readOptions);
			(player.sid, player.name, player.guid, player.continue_code) = (someSid, someName, Guid.NewGuid().ToString("N"), string.Empty);
			player.support_code = string.IsNullOrEmpty(player.support_code) ? RandomCode(10) : player.support_code;
			player.user_code = string.IsNullOrEmpty(player.user_code) ? RandomCode(9) : player.user_code;
			return bySid[someSid] = player;
		}

		// the account holding this take-over code, or null; an empty code matches none
		public static Player FindByContinueCode(string someCode) => string.IsNullOrEmpty(someCode) ? null : bySid.Values.FirstOrDefault(p => p.continue_code == someCode);

		// moves the account to another sid (take-over); the old sid then has no account
		public void MoveTo(string someSid)
		{
			bySid.Remove(sid);
			bySid[sid = someSid] = this;
		}

		// node_head, from this player's state
		public Dictionary<string, object> Head()
		{
			Regen();
			return new Dictionary<string, object>
			{
				{ "m_status", 0 }, { "appli", 1001 }, { "resource", Program.Resource }, { "did", "1" },
				{ "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() }, { "battle_type", battle_type }, { "battle_scene", battle_scene }, { "gold", gold },
				{ "craft_point", craft_point }, { "crystal", crystal }, { "crystal_free", crystal_free }, { "action_point", action_point },
				{ "action_point_max", action_point_max }, { "action_point_gain_time", action_point_gain_time }, { "agreement", agreement }, { "help", help },
				{ "maintenance", maintenance },
			};
		}

		// LP comes back one point per lp_seconds (quest.json) up to the max; action_point_gain_time is the wait for the next one
		public void Regen()
		{
			long now = Data.Now(), step = Math.Max(1, Data.Int(Data.Get("quest", "lp_seconds"), null, 300));
			if (action_point >= action_point_max || action_point_time == 0) action_point_time = now;
			long gained = (now - action_point_time) / step;
			action_point_time += gained * step;
			action_point = action_point >= action_point_max ? action_point : (int)Math.Min(action_point_max, action_point + gained);
			action_point_gain_time = action_point >= action_point_max ? 0 : (int)(step - (now - action_point_time));
		}

		public JsonObject Deck(int someDeckId) => user_deck_data.FirstOrDefault(d => Data.Int(d, "deck_id") == someDeckId);

		public JsonObject CardAt(int someIndex) => user_card_data.FirstOrDefault(c => Data.Int(c, "index") == someIndex);

		// the deck's cards in card_map order (empty slots and unknown indexes left out)
		public List<JsonObject> DeckCards(JsonObject someDeck) => Data.Ints(someDeck?["card_map"]).Select(CardAt).Where(c => c != null).ToList();

		// adds copies to the lowest-level stack of the card, or to a new stack
		public void AddCard(int someCardId, int someNum)
		{
			JsonObject stack = user_card_data.Where(c => Data.Int(c, "card_id") == someCardId).OrderBy(c => Data.Int(c, "card_lv")).FirstOrDefault();
			if (stack == null)
			{
				int index = user_card_data.Count == 0 ? 1 : user_card_data.Max(c => Data.Int(c, "index")) + 1;
				user_card_data.Add(stack = new JsonObject { ["card_id"] = someCardId, ["card_lv"] = 1, ["index"] = index, ["premium"] = 0, ["num"] = 0, ["favorite"] = 0 });
			}
			stack["num"] = Data.Int(stack, "num") + someNum;
		}

		// the count held of an item (C_TICKET, CRYSTAL_SHARD, ITEM ...) after adding someAdd; an entry at 0 goes
		public int Items(string someType, int someId, int someAdd = 0)
		{
			JsonObject item = user_item_data.FirstOrDefault(i => Data.Text(i, "item_type") == someType && Data.Int(i, "item_id") == someId);
			if (item == null && someAdd > 0) user_item_data.Add(item = new JsonObject { ["item_type"] = someType, ["item_id"] = someId, ["num"] = 0 });
			int num = Data.Int(item, "num") + someAdd;
			if (item != null) item["num"] = num;
			if (item != null && num <= 0) user_item_data.Remove(item);
			return num;
		}

		// adds some of an ItemType: GOLD, CRAFT_POINT, CRYSTAL (as free gems), CARD (copies), else an item
		public void Grant(string someType, int someId, int someNum)
		{
			switch (someType)
			{
				case "GOLD": gold += someNum; break;
				case "CRAFT_POINT": craft_point += someNum; break;
				case "CRYSTAL": crystal_free += someNum; break;
				case "CARD": AddCard(someId, someNum); break;
				default: Items(someType, someId, someNum); break;
			}
		}

		public int Held(string someType, int someId) => someType switch
		{
			"GOLD" => gold, "CRAFT_POINT" => craft_point, "CRYSTAL" => crystal + crystal_free,
			"CARD" => user_card_data.Where(c => Data.Int(c, "card_id") == someId).Sum(c => Data.Int(c, "num")), _ => Items(someType, someId),
		};

		// pays someNum of an ItemType (gems: free ones first) if the player holds that much; cards are no currency
		public bool Pay(string someType, int someId, int someNum)
		{
			if (someType == "CARD" || someNum < 0 || Held(someType, someId) < someNum) return false;
			int free = someType == "CRYSTAL" ? Math.Min(crystal_free, someNum) : 0;
			crystal_free -= free;
			crystal -= someType == "CRYSTAL" ? someNum - free : 0;
			if (someType != "CRYSTAL") Grant(someType, someId, -someNum);
			return true;
		}

		public int Count(string someName, int someAdd = 0) => counts[someName] = (counts.TryGetValue(someName, out int n) ? n : 0) + someAdd;

		// FIGHTER for job ids 11..19, NINJA 21.., ELF 31.., PRIEST 41.. (CardStatus.GetIDJobType)
		public static string JobType(int someJobId) => someJobId / 10 >= 1 && someJobId / 10 <= 4 ? new[] { "FIGHTER", "NINJA", "ELF", "PRIEST" }[someJobId / 10 - 1] : "FIGHTER";

		public JsonObject Job(int someJobId) => user_job_data.FirstOrDefault(j => Data.Text(j, "job_type") == JobType(someJobId));

		// player and job experience; a level per exp_per_level (quest.json)
		public void AddExp(int someExp, int someJobId, int someJobExp)
		{
			int step = Math.Max(1, Data.Int(Data.Get("quest", "exp_per_level"), null, 100));
			lv = 1 + (exp += someExp) / step;
			if (Job(someJobId) is JsonObject job)
			{
				job["exp"] = Data.Int(job, "exp") + someJobExp;
				job["lv"] = 1 + Data.Int(job, "exp") / step;
			}
		}

		public static string RandomCode(int someLength) => new string(Enumerable.Range(0, someLength).Select(i => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[Random.Shared.Next(32)]).ToArray());
	}
}
