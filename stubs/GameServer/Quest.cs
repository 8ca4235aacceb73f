// Game server stand-in: quests, challenges, stories, missions and LP; the battle set-up shared with the arena.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class Codes
	{
		// node_head.battle_type during a quest / challenge battle (Battle.Type QUEST / CHALLENGE; mbt1260 calls their multi forms 12 and 22)
		public const int QuestBattle = 11, ChallengeBattle = 21;

		// qst1210 / chl1210: costs the row's COST in LP, keeps the battle until its result and answers BattleMain.SetUp's node_data
		static object StartBattle(Player p, JsonElement q, JsonObject someRow, int someType)
		{
			JsonObject deck = p.Deck(Num(q, "deck_id")) ?? p.Deck(p.deck_display);
			if (someRow == null || deck == null) return new Refusal(1, "no such quest or deck");
			p.Regen();
			// the client checks LP first (PlayStyleSelect, NoLpAlertPopUp) and its callbacks read no result here, so a shortfall is a node_error
			if (p.action_point < Data.Int(someRow, "COST")) return new Refusal(1, "not enough LP (" + p.action_point + " < " + Data.Int(someRow, "COST") + ")");
			p.action_point -= Data.Int(someRow, "COST");
			JsonObject enemy = Data.Rows("quest", "enemies").FirstOrDefault(e => Data.Int(e, "enemy_id") == Data.Int(someRow, "ENEMY_ID")) ?? new JsonObject { ["enemy_id"] = Data.Int(someRow, "ENEMY_ID") };
			JsonObject setup = Setup(1, Random.Shared.Next(1, int.MaxValue), Side(p.name, Data.Int(deck, "job_id"), p.DeckCards(deck)), Side(enemy, true));
			p.battle = new JsonObject { ["type"] = someType, ["row"] = someRow.DeepClone(), ["job_id"] = Data.Int(deck, "job_id"), ["enemy"] = enemy.DeepClone(), ["setup"] = setup.DeepClone() };
			p.battle_type = someType;
			p.battle_scene = 30;
			p.Count("battle", 1);
			return setup;
		}

		// qst1220 / chl1220: win 1 won, 0 draw, 2 lost, -1 left (login resume); StoryMain sends only {win:0}: a story read is a clear.
		// A battle is kept as the player's replay. battle_type is cleared (LoginSystem.NextScene asks again).
		static object EndBattle(Player p, JsonElement q, bool someChallenge)
		{
			int win = Num(q, "win", -1);
			JsonObject b = p.battle, row = b?["row"] as JsonObject;
			bool story = !someChallenge && q.ValueKind == JsonValueKind.Object && !q.TryGetProperty("battle_log", out _), cleared = row != null && (win == 1 || story);
			// a won tutorial battle (TutorialMain: no quest battle on) counts the tutorial
			if (b == null && win == 1 && p.tutorial_count < 4) p.tutorial_count++;
			p.battle = null;
			p.battle_type = p.battle_scene = 0;
			int questId = Data.Int(row, "QUEST_ID"), difficulty = someChallenge ? -1 : Data.Int(row, "DIFFICULITY_ID"), challengeId = Data.Int(row, "CHALLENGE_ID");
			JsonArray won = new JsonArray();
			if (cleared)
			{
				p.AddExp(Data.Int(row, "EXP"), Data.Int(b, "job_id"), Data.Int(row, "JOB_EXP"));
				p.gold += Data.Int(row, "GOLD");
				p.Count(story ? "story" : "quest_clear", 1);
				if (!p.records.Contains(RecordKey(someChallenge ? challengeId : difficulty, questId, someChallenge)))
				{
					p.records.Add(RecordKey(someChallenge ? challengeId : difficulty, questId, someChallenge));
					foreach (JsonObject r in Data.Rows("quest", "first_clear_rewards").Where(r => Data.Int(r, "quest_id") == questId && Data.Int(r, "difficulty_id") == difficulty))
					{
						p.Grant(Data.Text(r, "type"), Data.Int(r, "id"), Data.Int(r, "num"));
						won.Add(Reward(Data.Text(r, "type"), Data.Int(r, "id"), Data.Int(r, "num")));
					}
				}
				if (someChallenge)
				{
					p.user_challenge_data.RemoveAll(c => Data.Int(c, "challenge_id") == challengeId && Data.Int(c, "quest_id") == questId);
					p.user_challenge_data.Add(new JsonObject { ["challenge_id"] = challengeId, ["quest_id"] = questId, ["status"] = 1 });
				}
				else if (difficulty == 1) p.clear_quest_id_difficulty_01 = Math.Max(p.clear_quest_id_difficulty_01, questId);
				else p.clear_quest_id = Math.Max(p.clear_quest_id, questId);
			}
			if (b != null && !story && win >= 0)
			{
				Replay.Store(p.guid, (int)b["type"], 1, win == 1 ? 1 : win == 2 ? 2 : 0, (JsonObject)b["setup"], Data.Node(q, "actarray"),
					Replay.Group(1, p.name, Data.Int(b, "job_id"), p.user_code, p.lv, LastHp(q, 1)), Replay.Group(2, Data.Text(b["enemy"], "name"), Data.Int(b["enemy"], "job_id"), "cpu-" + Data.Text(b["enemy"], "name"), 1, LastHp(q, 2)));
			}
			object reward = new
			{
				p_exp = cleared ? Data.Int(row, "EXP") : 0, gold = cleared ? Data.Int(row, "GOLD") : 0, w_reward = won, t_reward = new object[0], j_reward = new object[0], r_reward = new object[0],
				j_exp = cleared ? (object)new[] { new { job_type = Player.JobType(Data.Int(b, "job_id")), exp = Data.Int(row, "JOB_EXP") } } : new object[0],
			};
			return new
			{
				result = 1, clear_quest_id = difficulty == 1 ? p.clear_quest_id_difficulty_01 : p.clear_quest_id, clear_difficulty_id = Math.Max(0, difficulty), lv = p.lv, p_exp = p.exp, gold = p.gold,
				user_job_data = p.user_job_data, user_challenge_data = p.user_challenge_data, p.tutorial_count, reward = story ? new object[0] : reward, member = new object[0], battle_record_list = Records(p, false),
			};
		}

		// a group's life at the battle's end: its "def" in the battle log's status (BattleInstance.BattleEnd)
		static int LastHp(JsonElement q, int someGroup) => Data.Int(Data.Objects(Data.Node(q, "battle_log")?["status"]).FirstOrDefault(s => Data.Int(s, "group") == someGroup), "def");

		static string RecordKey(int someDifficultyOrChallenge, int someQuestId, bool someChallenge) => (someChallenge ? "c" : "q") + someDifficultyOrChallenge + "-" + someQuestId;

		public static JsonObject Reward(string someType, int someId, int someNum) => new JsonObject { ["id"] = someId, ["type"] = someType, ["num"] = someNum, ["status"] = 1 };

		// one record per quest and difficulty (or challenge quest): status 1 once won; name and sum from quest.json "record"
		static IEnumerable<JsonObject> Records(Player p, bool someChallenge) => Data.Rows(someChallenge ? "challenge_quest" : "quest_difficulty").Select(r =>
		{
			int difficultyOrChallengeId = Data.Int(r, someChallenge ? "CHALLENGE_ID" : "DIFFICULITY_ID"), questId = Data.Int(r, "QUEST_ID");
			JsonObject record = Merge(new { quest_id = questId, status = p.records.Contains(RecordKey(difficultyOrChallengeId, questId, someChallenge)) ? 1 : 0, index = 1 }, Data.Get("quest", "record"));
			record[someChallenge ? "challenge_id" : "difficulty_id"] = difficultyOrChallengeId;
			return record;
		});

		// the challenges open now (challenge.json OPEN_DATE..CLOSE_DATE, UTC); time_limit is the close time in unix seconds
		static IEnumerable<object> Challenges() => Data.Rows("challenge")
			.Where(r => Unix(Data.Text(r, "OPEN_DATE"), 0) <= Data.Now() && Data.Now() <= Unix(Data.Text(r, "CLOSE_DATE"), long.MaxValue))
			.Select(r => new { challenge_id = Data.Int(r, "CHALLENGE_ID"), day = Data.Int(r, "DAY_ID"), time_limit = Unix(Data.Text(r, "CLOSE_DATE"), long.MaxValue) });

		static long Unix(string someDate, long someDefault) => DateTime.TryParse(someDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime d) ? new DateTimeOffset(d).ToUnixTimeSeconds() : someDefault;

		// memories opened by the cleared quests and not read yet
		static IEnumerable<object> Unread(Player p) => Data.Rows("memory_world_content")
			.Where(r => Data.Int(r, "open_quest_id") <= p.clear_quest_id && !p.memory_read.Contains(Data.Int(r, "content_id"))).Select(r => new { content_id = Data.Int(r, "content_id") });

		// quest.json missions with the player's counters: achieved when the counter reaches bias; reward_status 1 once claimed
		static List<JsonObject> MissionList(Player p) => Data.Rows("quest", "missions").Select(m => Merge(new
		{
			num = p.Count(Data.Text(m, "category")), achieved = p.Count(Data.Text(m, "category")) >= Data.Int(m, "bias") ? 1 : 0, reward_status = p.missions_claimed.Contains(Data.Int(m, "mission_id")) ? 1 : 0,
		}, m)).ToList();

		// hom1210, and msn1210's answer with the mission claimed
		static object Missions(Player p, int someResult = 1, JsonObject someClaimed = null)
		{
			List<JsonObject> list = MissionList(p);
			return new
			{
				result = someResult, user_mission_data = list, user_mission_clear_num = list.Count(m => Data.Int(m, "achieved") == 1 && Data.Int(m, "reward_status") == 0), banner_data = new object[0],
				reward_data = someClaimed == null ? new JsonArray() : new JsonArray(Reward(Data.Text(someClaimed, "reward_type"), Data.Int(someClaimed, "reward_id"), Data.Int(someClaimed, "reward_count"))),
				reward_type = Data.Text(someClaimed, "reward_type"), reward_id = Data.Int(someClaimed, "reward_id"), reward_count = Data.Int(someClaimed, "reward_count"), reward_status = someClaimed == null ? 0 : 1,
			};
		}

		// msn1210: an achieved mission's reward, once; 3 = not achieved or claimed already
		static object Msn1210(Player p, JsonElement q)
		{
			JsonObject m = MissionList(p).FirstOrDefault(x => Data.Int(x, "mission_id") == Num(q, "mission_id"));
			if (m == null || Data.Int(m, "achieved") == 0 || Data.Int(m, "reward_status") == 1) return Missions(p, 3);
			p.missions_claimed.Add(Data.Int(m, "mission_id"));
			p.Grant(Data.Text(m, "reward_type"), Data.Int(m, "reward_id"), Data.Int(m, "reward_count"));
			return Missions(p, 1, m);
		}

		// pnt1220: gems (free ones first) for a full LP refill; the PNT reply classes say 0 = done, 1 = error
		static object RefillLp(Player p, JsonElement q)
		{
			p.Regen();
			if (!p.Pay("CRYSTAL", 0, Math.Max(1, Data.Int(Data.Get("shop", "lp_refill_gems"), null, 1)))) return new { result = 1 };
			p.action_point = Math.Max(p.action_point, p.action_point_max);
			return new { result = 0 };
		}

		// a side of a battle: a name, a job and the cards in deck order (as {card_id, lv, premium})
		public static JsonObject Side(string someName, int someJobId, IEnumerable<JsonObject> someCards) => new JsonObject
		{
			["name"] = someName, ["job_id"] = someJobId,
			["cards"] = new JsonArray(someCards.Select(c => (JsonNode)new JsonObject { ["card_id"] = Data.Int(c, "card_id"), ["lv"] = Data.Int(c, "card_lv", 1), ["premium"] = Data.Int(c, "premium") }).ToArray()),
		};

		// a side from a data row (a quest.json enemy, an arena.json rival): card ids at level 1; an enemy is an npc
		public static JsonObject Side(JsonObject someRow, bool someNpc)
		{
			JsonObject side = Side(Data.Text(someRow, "name"), Data.Int(someRow, "job_id"), Data.Ints(someRow["cards"]).Select(i => new JsonObject { ["card_id"] = i }));
			side["def"] = Data.Int(someRow, "def", Data.Int(Data.Get("quest", "battle"), "def", 20));
			if (someNpc) side["enemy_id"] = Data.Int(someRow, "enemy_id");
			return side;
		}

		// BattleMain.SetUp's node_data for player someMe: the sides are players 1, 2 ... each its own group; a deck's first
		// "hand" cards are its hand (battle indexes player*100+1 ...), the rest its deck_cards; the first other side's are enemy_*
		public static JsonObject Setup(int someMe, int someSeed, params JsonObject[] someSides)
		{
			JsonNode rules = Data.Get("quest", "battle");
			JsonObject npc = someSides.FirstOrDefault(s => s.ContainsKey("enemy_id"));
			JsonObject setup = new JsonObject
			{
				["player"] = someMe, ["time"] = Data.Int(rules, "time", 180), ["debug"] = 0, ["seed"] = someSeed, ["pc_status"] = new JsonArray(),
				["bg"] = Data.Text(npc, "bg") is string bg && bg.Length > 0 ? bg : Data.Text(rules, "bg"), ["bgm"] = Data.Text(npc, "bgm") is string bgm && bgm.Length > 0 ? bgm : Data.Text(rules, "bgm"),
			};
			for (int num = 1; num <= someSides.Length; num++)
			{
				JsonObject side = someSides[num - 1];
				JsonObject status = new JsonObject { ["player"] = num, ["group"] = num, ["def"] = Data.Int(side, "def", Data.Int(rules, "def", 20)), ["index"] = num };
				if (side == npc) status["enemy_id"] = Data.Int(side, "enemy_id");
				else status["name"] = Data.Text(side, "name");
				if (side != npc) status["job_id"] = Data.Int(side, "job_id");
				((setup[side == npc ? "npc_status" : "pc_status"] ??= new JsonArray()) as JsonArray).Add(status);
				string prefix = num == someMe ? string.Empty : "enemy_";
				if (num != someMe && setup.ContainsKey("enemy_hand_cards")) continue;
				List<JsonNode> cards = ((JsonArray)side["cards"]).Select((c, n) => (JsonNode)new JsonObject { ["card"] = new JsonObject { ["index"] = num * 100 + n + 1, ["card_id"] = Data.Int(c, "card_id"), ["lv"] = Data.Int(c, "lv", 1), ["premium"] = Data.Int(c, "premium") } }).ToList();
				setup[prefix + "hand_cards"] = new JsonObject { ["cardarray"] = new JsonArray(cards.Take(Data.Int(rules, "hand", 5)).ToArray()) };
				setup[prefix + "deck_cards"] = new JsonObject { ["cardarray"] = new JsonArray(cards.Skip(Data.Int(rules, "hand", 5)).ToArray()) };
			}
			return setup;
		}
	}
}
