// Game server stand-in: the answer (node_data) to each connection code; one line of Table per code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	// a handler's refusal; it goes out as node_error (the client's common error popup, back to the title)
	public class Refusal
	{
		public int Code;
		public string Message;

		public Refusal(int someCode, string someMessage) => (Code, Message) = (someCode, someMessage);
	}

	public static partial class Codes
	{
		// code → handler(player or null, node_param) → node_data (or a Refusal); a code not here is refused
		public static readonly Dictionary<string, Func<Player, JsonElement, object>> Table = new Dictionary<string, Func<Player, JsonElement, object>>
		{
			// login, home, account
			{ "usr1110", Usr1110 },
			{ "usr1210", Usr1210 },
			{ "usr1230", Usr1230 },
			{ "usr1240", Usr1240 },
			{ "usr1250", (p, q) => Set(() => p.name = Program.Str(q, "name").Trim(), !string.IsNullOrWhiteSpace(Program.Str(q, "name")), 2) },
			{ "hom1210", (p, q) => Missions(p) },
			{ "msn1210", Msn1210 },
			// quest and story
			{ "qst1110", (p, q) => new { result = 1, battle_record_list = Records(p, false), memory_unread_list = Unread(p) } },
			{ "qst1210", (p, q) => StartBattle(p, q, Data.Quest(Num(q, "quest_id"), Num(q, "difficulty_id")), QuestBattle) },
			{ "qst1220", (p, q) => EndBattle(p, q, false) },
			{ "chl1110", (p, q) => new { result = 1, challenge_list = Challenges(), battle_record_list = Records(p, true) } },
			{ "chl1210", (p, q) => StartBattle(p, q, Data.ChallengeQuest(Num(q, "challenge_id"), Num(q, "quest_id")), ChallengeBattle) },
			{ "chl1220", (p, q) => EndBattle(p, q, true) },
			{ "mem1210", (p, q) => { p.memory_read.AddRange(Ints(q, "memory_read_list", "content_id")); return new { result = 1, memory_unread_list = Unread(p) }; } },
			{ "pnt1220", RefillLp },
			// decks and cards
			{ "dec1210", SaveDeck },
			{ "dec1220", CopyDeck },
			{ "dec1230", RenameDeck },
			{ "dec1240", DeleteDeck },
			{ "dec1250", (p, q) => Set(() => p.deck_display = Num(q, "deck_id"), p.Deck(Num(q, "deck_id")) != null, 3) },
			{ "rcp1110", ImportRecipe },
			{ "rcp1210", PublishRecipe },
			{ "crd1210", LevelUp },
			{ "crd1230", Sell },
			{ "crd1240", Lock },
			{ "crd1250", Favourite },
			{ "cft1110", (p, q) => Merge(new { result = 1 }, Data.Get("shop", "pickup")) },
			{ "cft1210", Craft },
			{ "prf1110", Profile },
			// battle, replays, arena, private rooms, socket
			{ "mbt1210", (p, q) => p.match?.Begin(p) ?? (object)new Refusal(1, "no match") },
			{ "mbt1220", BattleInput },
			{ "mbt1240", BattleResult },
			{ "mbt1260", (p, q) => p.match == null ? new { result = 12 } : new { result = 1, init_data = p.match.Setup(p), actarray = p.match.Acts(null), quest_id = 0, challenge_id = 0 } },
			{ "mbt1270", (p, q) => new { result = 1, actarray = p.match?.Acts(Ints(q, "act_nums", null)) ?? new JsonArray() } },
			{ "rep1110", (p, q) => Replay.List(p, true) },
			{ "rep1130", (p, q) => Replay.List(p, false) },
			{ "rep1120", (p, q) => Replay.Play(p, Num(q, "replay_id")) },
			{ "rep1210", (p, q) => Replay.Play(p, Num(q, "replay_id")) },
			{ "acd1110", ArenaTop },
			{ "acd1120", Ranking },
			{ "lby1210", (p, q) => Lobby.Enter(p, Num(q, "battle_type"), Num(q, "deck_id")) },
			{ "lby1220", (p, q) => Lobby.Poll(p) },
			{ "lby1230", (p, q) => Lobby.Leave(p) },
			{ "mch1110", (p, q) => p.match?.Started(p) ?? new { result = 12, is_start = 0, lobby = new object[0] } },
			{ "mch1211", (p, q) => new { result = 1 } },
			{ "mch1220", (p, q) => Set(() => { if (p.room != null) p.room.Reset(p); else p.battle_type = p.battle_scene = 0; }, p.match == null, 1) },
			{ "prm1210", (p, q) => Room.Create(p) },
			{ "prm1220", (p, q) => Room.Join(p, Num(q, "room_num")) },
			{ "prm1230", (p, q) => Room.Leave(p) },
			{ "prm1240", (p, q) => Room.Act(p, 12, m => m.status = 1 - m.status) },
			{ "prm1250", (p, q) => Room.Act(p, 11, m => m.message_id = Num(q, "message_id")) },
			{ "prm1260", (p, q) => Room.Act(p, 11, m => { }) },
			{ "prm1262", (p, q) => p.Deck(Num(q, "deck_id")) == null ? new { result = 3 } : Room.Act(p, 11, m => p.deck_display = m.deck_id = Num(q, "deck_id")) },
			{ "prm1264", (p, q) => Room.Act(p, 11, m => { }) },
			{ "prm1270", (p, q) => Room.Expel(p, Program.Str(q, "tguid")) },
			{ "prm1280", (p, q) => Room.Act(p, 11, m => { }) },
			{ "wsc1210", (p, q) => new { result = 1, pass = p.socket_pass = Player.RandomCode(16), url = Socket.Url } },
			{ "wsc1220", (p, q) => new { result = Socket.IsBound(p) ? 1 : 3 } },
			// menu: presents, gems, special shop, items
			{ "gft1110", (p, q) => new { result = 1, list = p.presents.Where(g => Data.Int(g, "item_status") == (Num(q, "history") == 1 ? 1 : 0)) } },
			{ "gft1120", (p, q) => new { result = 1, list = p.presents.Where(g => Data.Int(g, "item_status") == 0) } },
			{ "gft1210", ReceivePresents },
			{ "pnt1110", (p, q) => new { result = 0, price = Data.Get("shop", "products") } },
			{ "pnt1111", (p, q) => new { result = 0, price = Data.Get("shop", "products") } },
			{ "pnt1120", (p, q) => new { result = 0, list = p.purchases } },
			{ "pnt1210", TutorialGems },
			{ "pnt1211", TutorialGems },
			{ "shp1110", SpecialShop },
			{ "shp1210", Exchange },
			{ "itm1210", (p, q) => new { result = 1, user_item_data = p.user_item_data } },
		};

		// codes answered without an account for the sid; any other code without one is refused
		public static readonly HashSet<string> WithoutAccount = new HashSet<string> { "usr1110", "usr1210", "usr1240" };

		// ログイン: 3 = no account for this sid; login is 1 after the first (the day's first login is told once)
		static object Usr1110(Player p, JsonElement q)
		{
			if (p == null) return new { result = 3 };
			p.lid++;
			p.Count("login", 1);
			object data = new
			{
				result = 1, p.support_code, p.guid, p.name, p.lid, p.login, p.clear_quest_id, p.clear_quest_id_difficulty_01, p.tutorial_count, p.user_card_data, p.user_deck_data,
				p.deck_display, p.user_item_data, p.lv, p.exp, p.user_job_data, p.gold, p.user_code, p.user_challenge_data,
			};
			p.login = 1;
			return data;
		}

		// 新規登録: 1 = made, 4 = this sid has an account already, 2 = no name
		static object Usr1210(Player p, JsonElement q)
		{
			if (p != null) return new { result = 4, support_code = p.support_code };
			string name = Program.Str(q, "name"), sid = Program.Str(q, "sid");
			if (string.IsNullOrWhiteSpace(name) || string.IsNullOrEmpty(sid)) return new { result = 2, support_code = string.Empty };
			Player made = Player.Create(sid, name.Trim());
			Console.WriteLine("[server] new player " + made.name + " guid=" + made.guid);
			return new { result = 1, support_code = made.support_code };
		}

		// 引継ぎコード発行: an optional "password" is kept with the code
		static object Usr1230(Player p, JsonElement q)
		{
			(p.continue_code, p.password) = (Player.RandomCode(8), Program.Str(q, "password") ?? string.Empty);
			Console.WriteLine("[server] continue_code " + p.continue_code + " for " + p.name);
			return new { result = 1, continue_code = p.continue_code };
		}

		// 引継ぎ: 1 = the account moves to this sid, 3 = wrong code or password; a code is used once
		static object Usr1240(Player p, JsonElement q)
		{
			Player from = Player.FindByContinueCode(Program.Str(q, "continue_code"));
			if (from == null || string.IsNullOrEmpty(Program.Str(q, "sid")) || (from.password.Length > 0 && from.password != Program.Str(q, "password"))) return new { result = 3, name = string.Empty, support_code = string.Empty };
			(from.continue_code, from.password) = (string.Empty, string.Empty);
			from.MoveTo(Program.Str(q, "sid"));
			return new { result = 1, name = from.name, support_code = from.support_code };
		}

		// {result: 1} after someChange when someAllowed, else {result: someRefusal} with nothing changed
		static object Set(Action someChange, bool someAllowed, int someRefusal)
		{
			if (someAllowed) someChange();
			return new { result = someAllowed ? 1 : someRefusal };
		}

		// a request member as an int (a number or a numeric string), else the default
		static int Num(JsonElement q, string someName, int someDefault = 0) => int.TryParse(Program.Str(q, someName), out int n) ? n : someDefault;

		// a request member that is one int or a list of them, or of objects holding someMember
		static List<int> Ints(JsonElement q, string someName, string someMember)
		{
			JsonNode node = Data.Node(q, someName);
			return (node is JsonArray a ? a.ToArray() : node != null ? new[] { node } : new JsonNode[0]).Select(i => someMember != null && i is JsonObject o ? Data.Int(o, someMember) : Data.Int(i)).ToList();
		}

		// an answer's fields plus (copies of) the members of a data object
		static JsonObject Merge(object someFields, JsonNode someMore)
		{
			JsonObject result = JsonSerializer.SerializeToNode(someFields).AsObject();
			foreach (KeyValuePair<string, JsonNode> member in someMore as JsonObject ?? new JsonObject()) result[member.Key] = member.Value?.DeepClone();
			return result;
		}
	}
}
