// Game server stand-in: the arena (lobby, private rooms, online matches, ranking) and replays; rules from data/server/arena.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	// one side of a match: a player, or a rival of arena.json when no second player waits (its user_code "cpu-" and its name); hp is the side's life at the end, set by the battle
	public class Seat
	{
		public Player player;
		public JsonObject side;
		public string guid, name, user_code = string.Empty;
		public int num, lv, job_id, hp;

		public static Seat Of(Player p, int someDeckId)
		{
			JsonObject deck = p.Deck(someDeckId) ?? p.Deck(p.deck_display);
			int job = Data.Int(deck, "job_id", 11);
			return new Seat { player = p, guid = p.guid, name = p.name, user_code = p.user_code, job_id = job, lv = Data.Int(p.Job(job), "lv", 1), side = Codes.Side(p.name, job, p.DeckCards(deck)) };
		}

		public static Seat Rival()
		{
			List<JsonObject> rivals = Data.Rows("arena", "rivals");
			JsonObject r = rivals.Count > 0 ? rivals[Random.Shared.Next(rivals.Count)] : new JsonObject { ["name"] = "CPU", ["job_id"] = 11 };
			return new Seat { guid = "rival-" + Data.Text(r, "name"), name = Data.Text(r, "name"), user_code = "cpu-" + Data.Text(r, "name"), job_id = Data.Int(r, "job_id"), lv = Data.Int(r, "lv", 1), side = Codes.Side(r, false) };
		}
	}

	// an online match (battle_type 31 free, 32 ranked, 34 private room); its acts come from its Bout through Push
	public class Match
	{
		static int lastMid;
		public readonly int mid = ++lastMid, battle_type, room_num, seed = Random.Shared.Next(1, int.MaxValue);
		public readonly List<Seat> seats;
		public readonly List<JsonObject> acts = new List<JsonObject>();
		// the winning group (= seat number), 0 a draw, -1 still on
		public int winner = -1;

		public Match(int someType, int someRoomNum, params Seat[] someSeats)
		{
			(battle_type, room_num, seats) = (someType, someRoomNum, someSeats.ToList());
			for (int i = 0; i < seats.Count; i++)
			{
				seats[i].num = i + 1;
				if (seats[i].player is Player p) (p.match, p.battle_type, p.battle_scene) = (this, someType, 20);
			}
			Console.WriteLine("[server] match " + mid + " (" + someType + "): " + string.Join(" vs ", seats.Select(s => s.name)));
		}

		public Seat SeatOf(Player p) => seats.FirstOrDefault(s => s.player == p);

		public Bout bout;

		public JsonObject Setup(Player p)
		{
			JsonObject setup = Codes.Setup(SeatOf(p).num, seed, seats.Select(s => s.side).ToArray());
			setup["time"] = Bout.Time;
			return setup;
		}

		// mbt1210: the set-up; the first one asked for starts the battle
		public JsonObject Begin(Player p)
		{
			bout ??= new Bout(this);
			return Setup(p);
		}

		// mch1110: the match is on; the player goes to battle (battle_scene 30)
		public object Started(Player p)
		{
			p.battle_scene = 30;
			return new
			{
				result = 1, is_start = 1, is_all_ok = 1, room_type = battle_type, condition_exists = 0, room_num, challenge_id = 0, quest_id = 0, quest_name = string.Empty, quest_sum = string.Empty, mid,
				lobby = seats.Select(s => new { s.guid, s.name, s.lv, s.job_id, is_host = s.num == 1 ? 1 : 0, is_ok = 1 }),
			};
		}

		// the acts sent so far as [{act}], only those numbered in someNums when given
		public JsonArray Acts(List<int> someNums) => new JsonArray(acts.Where(a => someNums == null || someNums.Contains(Data.Int(a, "num"))).Select(a => (JsonNode)new JsonObject { ["act"] = a.DeepClone() }).ToArray());

		// for the battle engine: numbers the acts (after the last one, when they have no num), keeps them for mbt1270 / mbt1260
		// and sends mbt3110 {error: 0, actarray: [{act}], input_array} to each player's socket
		public void Push(IEnumerable<JsonObject> someActs, JsonArray someInputs = null)
		{
			List<JsonObject> sent = someActs.ToList();
			foreach (JsonObject act in sent)
			{
				act["num"] ??= acts.Count == 0 ? 1 : acts.Max(a => Data.Int(a, "num")) + 1;
				acts.Add(act);
			}
			JsonObject report = new JsonObject { ["error"] = 0, ["actarray"] = new JsonArray(sent.Select(a => (JsonNode)new JsonObject { ["act"] = a.DeepClone() }).ToArray()), ["input_array"] = someInputs ?? new JsonArray() };
			foreach (Seat s in seats.Where(s => s.player != null)) Socket.Send(s.player, "mbt3110", report.DeepClone());
		}

		// ends the battle once: b_end {win: group, time_up} goes to the players
		public void Finish(int someWinner, int someTimeUp = 0)
		{
			if (winner >= 0) return;
			winner = someWinner;
			Push(new[] { new JsonObject { ["b_end"] = new JsonObject { ["win"] = someWinner, ["time_up"] = someTimeUp } } });
		}
	}

	// free and ranked matching (lby12x0): two players waiting for the same battle_type meet; alone after polls_before_rival polls, a rival
	public static class Lobby
	{
		static readonly List<(Player player, int type, int deck)> waiting = new List<(Player, int, int)>();
		static readonly Dictionary<Player, int> polls = new Dictionary<Player, int>();

		public static object Enter(Player p, int someType, int someDeckId)
		{
			waiting.RemoveAll(w => w.player == p);
			waiting.Add((p, someType, someDeckId));
			(polls[p], p.battle_type, p.battle_scene) = (0, someType, 10);
			return new { result = 1 };
		}

		// 11 = not waiting (the client then cancels with lby1230)
		public static object Poll(Player p)
		{
			int i = waiting.FindIndex(x => x.player == p);
			if (p.match != null || i < 0) return new { result = p.match != null ? 1 : 11, is_start = p.match != null ? 1 : 0 };
			var w = waiting[i];
			int j = waiting.FindIndex(x => x.player != p && x.type == w.type);
			if (j < 0 && ++polls[p] < Data.Int(Data.Get("arena", "polls_before_rival"), null, 3)) return new { result = 1, is_start = 0 };
			new Match(w.type, 0, Seat.Of(p, w.deck), j >= 0 ? Seat.Of(waiting[j].player, waiting[j].deck) : Seat.Rival());
			waiting.RemoveAll(x => x.player.match != null);
			return new { result = 1, is_start = 1 };
		}

		// 14 = too late, the match is made
		public static object Leave(Player p)
		{
			if (p.match != null) return new { result = 14 };
			waiting.RemoveAll(w => w.player == p);
			p.battle_type = p.battle_scene = 0;
			return new { result = 1 };
		}
	}

	public class Member
	{
		public Player player;
		public int is_host, status, message_id, deck_id;
	}

	// a private room (prm12x0) of two players, found by a 6-digit number; the match starts when both are ready
	public class Room
	{
		static readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
		public int num;
		public bool dissolved;
		public Match match;
		public readonly List<Member> members = new List<Member>();

		static object Gone(int someResult, int someNum = 0) => new { result = someResult, is_start = 0, room_num = someNum, lobby = new object[0] };

		public Member MemberOf(Player p) => members.FirstOrDefault(m => m.player == p);

		// the room answer (NodeDataPRM12x0): is_start once the player's match is made; the lobby with each member's ready status
		public object Reply(Player p, int someResult) => new
		{
			result = someResult, is_start = match != null && p.match == match ? 1 : 0, room_num = num,
			lobby = members.Select(m => (m, job: Data.Int(m.player.Deck(m.deck_id), "job_id", 11))).Select(x => new
			{
				x.m.player.guid, x.m.player.name, lv = Data.Int(x.m.player.Job(x.job), "lv", 1), job_id = x.job, x.m.is_host, x.m.status, is_ok = x.m.status, x.m.message_id, x.m.deck_id,
			}),
		};

		// 15 (failure) is never needed: numbers are drawn until a free one
		public static object Create(Player p)
		{
			Leave(p);
			Room r = new Room();
			do r.num = Random.Shared.Next(100000, 1000000);
			while (rooms.ContainsKey(r.num));
			return (rooms[r.num] = r).Enter(p, 1);
		}

		// 16 = no open room with that number
		public static object Join(Player p, int someNum)
		{
			if (!rooms.TryGetValue(someNum, out Room r) || r.members.Count >= 2 || r.match != null) return Gone(16);
			Leave(p);
			return r.Enter(p, 0);
		}

		object Enter(Player p, int someHost)
		{
			members.Add(new Member { player = p, is_host = someHost, deck_id = p.deck_display });
			(p.room, p.battle_type, p.battle_scene) = (this, 34, 10);
			return Reply(p, 1);
		}

		// prm1230; the host leaving dissolves the room
		public static object Leave(Player p)
		{
			Room r = p.room;
			Member m = r?.MemberOf(p);
			(p.room, p.battle_type, p.battle_scene) = (null, 0, 0);
			if (m?.is_host == 1)
			{
				r.dissolved = true;
				rooms.Remove(r.num);
			}
			r?.members.Remove(m);
			return new { result = 1 };
		}

		// a member's change (ready, message, deck) and the room answer; someGone (11, or 12 for prm1240) when the room is dissolved.
		// An expelled player gets the lobby without them. Both ready: the match is made.
		public static object Act(Player p, int someGone, Action<Member> someChange)
		{
			Room r = p.room;
			if (r == null || r.dissolved) return Gone(someGone, r?.num ?? 0);
			if (r.MemberOf(p) is Member m && r.match == null)
			{
				someChange(m);
				if (r.members.Count == 2 && r.members.All(x => x.status == 1)) r.match = new Match(34, r.num, r.members.Select(x => Seat.Of(x.player, x.deck_id)).ToArray());
			}
			return r.Reply(p, 1);
		}

		// prm1270 {tguid}; 14 = not the host, no such guest, or the match is on
		public static object Expel(Player p, string someGuid)
		{
			Room r = p.room;
			Member target = r?.members.FirstOrDefault(m => m.player.guid == someGuid && m.is_host == 0);
			if (r == null) return Gone(11);
			if (r.MemberOf(p)?.is_host != 1 || target == null || r.match != null) return r.Reply(p, 14);
			r.members.Remove(target);
			return r.Reply(p, 1);
		}

		// after a room match's result: back in the room, nobody ready
		public void Reset(Player p)
		{
			match = null;
			members.ForEach(m => m.status = 0);
			(p.battle_type, p.battle_scene) = (34, 10);
		}
	}

	// a finished battle kept for replay (rep1110 own, rep1130 others'; rep1120 / rep1210 play it)
	public class Replay
	{
		static readonly List<Replay> all = new List<Replay>();
		public int replay_id, battle_type, home_group, winner, view_count;
		public string owner, start_date = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
		public JsonArray group_list;
		public JsonObject setup;
		public JsonNode actarray;

		public static JsonObject Group(int someGroup, string someName, int someJobId, string someUserCode, int someLv, int someLastHp) => new JsonObject
		{
			["group"] = someGroup, ["last_hp"] = someLastHp, ["player_list"] = new JsonArray(new JsonObject { ["name"] = someName, ["job_id"] = someJobId, ["user_code"] = someUserCode, ["lv"] = someLv }),
		};

		public static void Store(string someOwner, int someType, int someHomeGroup, int someWinner, JsonObject someSetup, JsonNode someActs, params JsonObject[] someGroups) => all.Add(new Replay
		{
			replay_id = all.Count + 1, owner = someOwner, battle_type = someType, home_group = someHomeGroup, winner = someWinner, setup = (JsonObject)someSetup.DeepClone(),
			actarray = someActs is JsonArray ? someActs.DeepClone() : new JsonArray(), group_list = new JsonArray(someGroups.Select(g => (JsonNode)g).ToArray()),
		});

		// 12 = none to list (NodeDefine.Result.NoData); own: newest first; others': most viewed first
		public static object List(Player p, bool someOwn)
		{
			List<Replay> list = all.Where(r => (r.owner == p.guid) == someOwn).OrderByDescending(r => someOwn ? r.replay_id : r.view_count).Take(30).ToList();
			return new { result = list.Count > 0 ? 1 : 12, replay_list = list.Select(r => new { r.replay_id, r.battle_type, r.home_group, home_player = 0, r.winner, r.start_date, r.view_count, r.group_list }) };
		}

		// rep1120 / rep1210 {replay_id}: the battle's set-up with its actarray
		public static object Play(Player p, int someId)
		{
			Replay r = all.FirstOrDefault(x => x.replay_id == someId);
			if (r == null) return new Refusal(1, "no replay " + someId);
			r.view_count += r.owner == p.guid ? 0 : 1;
			JsonObject data = (JsonObject)r.setup.DeepClone();
			data["actarray"] = r.actarray.DeepClone();
			return data;
		}
	}

	public static partial class Codes
	{
		// grades 1..11 (11 = L) from the points at which grades 2..11 start (grade_points: the game's next-grade hints, then L's start); L-points are those above L's start
		static int[] Starts => Data.Ints(Data.Get("arena", "grade_points")).ToArray();

		public static int Grade(int somePoint) => 1 + Starts.Count(s => somePoint >= s);

		public static int PointL(int somePoint) => Grade(somePoint) == 11 ? somePoint - Starts.Last() : 0;

		// everyone with points, players and rivals, best first
		static List<(string guid, string name, int lv, int job_id, int point)> Standings() => Player.All
			.Select(x => (x.guid, x.name, x.lv, Data.Int(x.Deck(x.deck_display), "job_id", 11), x.point))
			.Concat(Data.Rows("arena", "rivals").Select(r => ("rival-" + Data.Text(r, "name"), Data.Text(r, "name"), Data.Int(r, "lv", 1), Data.Int(r, "job_id"), Data.Int(r, "point"))))
			.OrderByDescending(x => x.Item5).ToList();

		static int Ranking(Player p) => Grade(p.point) == 11 ? Standings().FindIndex(x => x.guid == p.guid) + 1 : 0;

		static object ArenaTop(Player p, JsonElement q) => new
		{
			result = 1, event_status = 1, grade = Grade(p.point), p.point, point_l = PointL(p.point), ranking = Ranking(p),
			open_date = Data.Int(Data.Get("arena", "open_date")), close_date = (long)Data.Int(Data.Get("arena", "close_date")), reward = Data.Get("arena", "reward"),
		};

		// acd1120 {type: 0 top / 1 mine, offset: pages on}: 30 a page, with the L-points. Type 0 views from the top; type 1 from the first row of the page that holds the player,
		// and its total_num counts from that row, as the game labels its pages
		static object Ranking(Player p, JsonElement q)
		{
			var list = Standings();
			int from = Num(q, "type") == 1 ? Math.Max(0, list.FindIndex(x => x.guid == p.guid)) / 30 * 30 : 0, start = from + Math.Max(0, Num(q, "offset")) * 30;
			return new { result = 1, total_num = list.Count - from, arcade_ranking = list.Skip(start).Take(30).Select((x, i) => new { ranking = start + i + 1, point = PointL(x.point), x.name, x.lv, x.job_id, own_type = x.guid == p.guid ? 1 : 0 }) };
		}

		// mbt1220 {mid, input}: kept for the battle engine; {retire: 1} ends the battle for the other side. 12 = the match is over
		static object BattleInput(Player p, JsonElement q)
		{
			Match m = p.match;
			if (m == null || m.winner >= 0) return new { result = 12, input_num = 0 };
			return new { result = 1, input_num = m.bout?.Input(m.SeatOf(p).num, Data.Node(q, "input")) ?? -1 };
		}

		// mbt1240: the player's result, once; a battle left unfinished counts as lost. Gold [win, else] and points [win, loss] by battle_type (arena.json); the gold is the win/loss reward
		static object BattleResult(Player p, JsonElement q)
		{
			Match m = p.match;
			Seat seat = m?.SeatOf(p);
			int win = 0, gold = 0, point = 0, before = Grade(p.point);
			if (seat != null)
			{
				m.Finish(m.seats.First(s => s != seat).num);
				win = m.winner == 0 ? 0 : m.winner == seat.num ? 1 : 2;
				int[] golds = Data.Ints(Data.Get("arena", "gold")?[m.battle_type.ToString()]).Concat(new int[2]).ToArray(), points = Data.Ints(Data.Get("arena", "point")?[m.battle_type.ToString()]).Concat(new int[2]).ToArray();
				p.gold += gold = win == 1 ? golds[0] : golds[1];
				p.point += point = win == 1 ? points[0] : win == 2 ? Math.Max(points[1], -p.point) : 0;
				p.streak = win == 1 ? p.streak + 1 : 0;
				p.win_num += win == 1 ? 1 : 0;
				p.job_wins[Player.JobType(seat.job_id)] = (p.job_wins.TryGetValue(Player.JobType(seat.job_id), out int w) ? w : 0) + (win == 1 ? 1 : 0);
				p.Count("arena_win", win == 1 ? 1 : 0);
				Replay.Store(p.guid, m.battle_type, seat.num, m.winner, m.Setup(p), m.Acts(null), m.seats.Select(s => Replay.Group(s.num, s.name, s.job_id, s.user_code, s.lv, s.hp)).ToArray());
				(p.match, p.battle_type, p.battle_scene) = (null, 0, 0);
				p.room?.Reset(p);
			}
			return new
			{
				result = 1, win, p.lv, p_exp = p.exp, p.gold, grade = Grade(p.point), grade_promote = Grade(p.point) > before ? 1 : Grade(p.point) < before ? 2 : 0,
				p.point, point_l = PointL(p.point), ranking = Ranking(p), p.streak, p.user_job_data,
				reward = new { gold, point, p_exp = 0, j_exp = new object[0], j_reward = new object[0], w_reward = gold > 0 ? new[] { Reward("GOLD", 0, gold) } : new JsonObject[0], s_reward = new object[0], p_reward = new object[0], g_reward = new object[0], dw_reward = new object[0] },
			};
		}
	}
}
