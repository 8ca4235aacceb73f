// Game server stand-in: an online match's battle, played by the game's own battle engine (src/BattleInstance.cs, with its server part in
// BattleInstance.partial.cs) one turn every turn_ms (arena.json "battle"), under the rules of the local battles: the players' mbt1220
// inputs go to it as BattleMain hands it a local battle's, a seat with no player is played by it as a quest's enemy is, and its acts
// and input results go to the players as mbt3110, each seat's life to its hp. Its b_end ends the match.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Bout
	{
		// turns in a battle (sent as the set-up's "time")
		public static int Time => Data.Int(Data.Get("arena", "battle"), "time", 180);

		readonly Match match;
		readonly BattleInstance engine = new BattleInstance();
		readonly Timer timer;

		// the battle as seat 1's set-up deals it (its hand and deck, and the first other seat's as enemy_*)
		public Bout(Match someMatch)
		{
			match = someMatch;
			JsonObject setup = Codes.Setup(1, match.seed, match.seats.Select(s => s.side).ToArray());
			setup["time"] = Time;
			engine.SetUp((Dictionary<string, object>)Plain(setup));
			foreach (Seat seat in match.seats.Where(s => s.player == null)) engine.SetComputer(seat.num);
			int ms = Data.Int(Data.Get("arena", "battle"), "turn_ms", 1000);
			timer = new Timer(_ => { lock (Program.StateLock) Turn(); }, null, ms, ms);
		}

		// a seat's mbt1220 input: its input_num, or -1 when the engine refuses it at once
		public int Input(int someSeat, JsonNode someInput)
		{
			int inputNum = -1;
			engine.ActManagerInput(someSeat, (Dictionary<string, object>)Plain(someInput), n => inputNum = n);
			return inputNum;
		}

		void Turn()
		{
			if (match.winner >= 0)
			{
				timer.Dispose();
				return;
			}
			engine.ActRun(1f);
			foreach (Seat seat in match.seats) seat.hp = engine.HP(seat.num);
			List<JsonObject> acts = engine.acts.Select(a => JsonSerializer.SerializeToNode(a).AsObject()).ToList();
			JsonArray results = new JsonArray(engine.inputResults.Select(r => JsonSerializer.SerializeToNode(r)).ToArray());
			engine.acts.Clear();
			engine.inputResults.Clear();
			match.Push(acts, results);
			if (acts.FirstOrDefault(a => a.ContainsKey("b_end")) is JsonObject end) match.winner = Data.Int(end["b_end"], "win");
		}

		// JSON as MiniJSON gives it to the engine: dictionaries, lists, long, double, string
		static object Plain(JsonNode someNode) => Plain(JsonDocument.Parse(someNode.ToJsonString()).RootElement);

		static object Plain(JsonElement someElement) => someElement.ValueKind switch
		{
			JsonValueKind.Object => someElement.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value)),
			JsonValueKind.Array => someElement.EnumerateArray().Select(Plain).ToList(),
			JsonValueKind.Number => someElement.TryGetInt64(out long l) ? l : someElement.GetDouble(),
			JsonValueKind.String => someElement.GetString(),
			_ => null,
		};
	}
}
