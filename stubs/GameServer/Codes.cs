// Game server stand-in: the answer (node_data) to each connection code; one line of Table per code.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// A handler's refusal; it goes out as node_error.
	/// </summary>
	public class Refusal
	{
		public int Code;
		public string Message;

		public Refusal(int someCode, string someMessage)
		{
			Code = someCode;
			Message = someMessage;
		}
	}

	public static class Codes
	{
		/// <summary>
		/// code → handler(player or null, node_param) → node_data (or a Refusal). A code not here answers {"result":1}.
		/// </summary>
		public static readonly Dictionary<string, Func<Player, JsonElement, object>> Table = new Dictionary<string, Func<Player, JsonElement, object>>
		{
			{ "usr1110", Usr1110 },
			{ "usr1210", Usr1210 },
			{ "usr1230", Usr1230 },
			{ "usr1240", Usr1240 },
			{ "hom1210", (p, q) => new { result = 1, user_mission_data = new object[0], user_mission_clear_num = 0, banner_data = new object[0] } },
		};

		/// <summary>
		/// Codes answered without an account for the sid; any other code without one is refused.
		/// </summary>
		public static readonly HashSet<string> WithoutAccount = new HashSet<string> { "usr1110", "usr1210", "usr1240" };

		// ログイン: 3 = no account for this sid
		static object Usr1110(Player p, JsonElement q)
		{
			if (p == null)
			{
				return new { result = 3 };
			}
			p.lid++;
			var data = new Dictionary<string, object>
			{
				{ "result", 1 }, { "support_code", p.support_code }, { "guid", p.guid }, { "name", p.name },
				{ "lid", p.lid }, { "login", p.login }, { "clear_quest_id", p.clear_quest_id }, { "clear_quest_id_difficulty_01", p.clear_quest_id_difficulty_01 },
				{ "tutorial_count", p.tutorial_count }, { "user_card_data", p.user_card_data }, { "user_deck_data", p.user_deck_data }, { "deck_display", p.deck_display },
				{ "user_item_data", p.user_item_data }, { "lv", p.lv }, { "exp", p.exp }, { "user_job_data", p.user_job_data },
				{ "gold", p.gold }, { "user_code", p.user_code }, { "user_challenge_data", p.user_challenge_data },
			};
			// the first login of the day is told once
			p.login = 1;
			return data;
		}

		// 新規登録: 1 = made, 4 = this sid has an account already, 2 = no name
		static object Usr1210(Player p, JsonElement q)
		{
			if (p != null)
			{
				return new { result = 4, support_code = p.support_code };
			}
			string name = Program.Str(q, "name");
			if (string.IsNullOrWhiteSpace(name) || string.IsNullOrEmpty(Program.Str(q, "sid")))
			{
				return new { result = 2, support_code = string.Empty };
			}
			Player made = Player.Create(Program.Str(q, "sid"), name.Trim());
			Console.WriteLine("[server] new player " + made.name + " guid=" + made.guid);
			return new { result = 1, support_code = made.support_code };
		}

		// 引継ぎコード発行: an optional "password" is kept with the code
		static object Usr1230(Player p, JsonElement q)
		{
			p.continue_code = Player.RandomCode(8);
			p.password = Program.Str(q, "password") ?? string.Empty;
			Console.WriteLine("[server] continue_code " + p.continue_code + " for " + p.name);
			return new { result = 1, continue_code = p.continue_code };
		}

		// 引継ぎ: 1 = the account moves to this sid, 3 = wrong code or password; a code is used once
		static object Usr1240(Player p, JsonElement q)
		{
			Player from = Player.FindByContinueCode(Program.Str(q, "continue_code"));
			if (from == null || string.IsNullOrEmpty(Program.Str(q, "sid")) || (from.password.Length > 0 && from.password != Program.Str(q, "password")))
			{
				return new { result = 3, name = string.Empty, support_code = string.Empty };
			}
			from.continue_code = string.Empty;
			from.password = string.Empty;
			from.MoveTo(Program.Str(q, "sid"));
			return new { result = 1, name = from.name, support_code = from.support_code };
		}
	}
}
