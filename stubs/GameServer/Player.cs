// Game server stand-in: the in-memory player state, one per sid, seeded from data/player.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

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

		static readonly JsonSerializerOptions readOptions = new JsonSerializerOptions { IncludeFields = true };
		static readonly Dictionary<string, Player> bySid = new Dictionary<string, Player>();
		static string seedText = "{}";

		/// <summary>
		/// The seed as read, for node_head before an account exists.
		/// </summary>
		public static Player Seed { get; private set; } = new Player();

		/// <summary>
		/// Reads the seed; a seed with a sid is also registered as an existing account.
		/// </summary>
		public static void LoadSeed(string somePath)
		{
			seedText = File.ReadAllText(somePath);
			Seed = JsonSerializer.Deserialize<Player>(seedText, readOptions);
			if (!string.IsNullOrEmpty(Seed.sid))
			{
				Create(Seed.sid, string.IsNullOrEmpty(Seed.name) ? "Player" : Seed.name);
			}
		}

		public static Player Find(string someSid)
		{
			Player player;
			return someSid != null && bySid.TryGetValue(someSid, out player) ? player : null;
		}

		/// <summary>
		/// A new account from the seed: own copy of the lists, new guid, support and user codes.
		/// </summary>
		public static Player Create(string someSid, string someName)
		{
			Player player = JsonSerializer.Deserialize<Player>(seedText, readOptions);
			player.sid = someSid;
			player.name = someName;
			player.guid = Guid.NewGuid().ToString("N");
			if (string.IsNullOrEmpty(player.support_code))
			{
				player.support_code = RandomCode(10);
			}
			if (string.IsNullOrEmpty(player.user_code))
			{
				player.user_code = RandomCode(9);
			}
			player.continue_code = string.Empty;
			bySid[someSid] = player;
			return player;
		}

		/// <summary>
		/// The account holding this take-over code, or null; an empty code matches none.
		/// </summary>
		public static Player FindByContinueCode(string someCode)
		{
			if (string.IsNullOrEmpty(someCode))
			{
				return null;
			}
			foreach (Player player in bySid.Values)
			{
				if (player.continue_code == someCode)
				{
					return player;
				}
			}
			return null;
		}

		/// <summary>
		/// Moves the account to another sid (take-over); the old sid then has no account.
		/// </summary>
		public void MoveTo(string someSid)
		{
			bySid.Remove(sid);
			sid = someSid;
			bySid[someSid] = this;
		}

		/// <summary>
		/// node_head, as JOBS.md §3 "Minimal stand-in", from this player's state.
		/// </summary>
		public Dictionary<string, object> Head()
		{
			return new Dictionary<string, object>
			{
				{ "m_status", 0 }, { "appli", 1001 }, { "resource", Program.Resource }, { "did", "1" },
				{ "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() }, { "battle_type", battle_type }, { "battle_scene", battle_scene }, { "gold", gold },
				{ "craft_point", craft_point }, { "crystal", crystal }, { "crystal_free", crystal_free }, { "action_point", action_point },
				{ "action_point_max", action_point_max }, { "action_point_gain_time", action_point_gain_time }, { "agreement", agreement }, { "help", help },
				{ "maintenance", maintenance },
			};
		}

		public static string RandomCode(int someLength)
		{
			const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			char[] code = new char[someLength];
			for (int i = 0; i < someLength; i++)
			{
				code[i] = letters[Random.Shared.Next(letters.Length)];
			}
			return new string(code);
		}
	}
}
