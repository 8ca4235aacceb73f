// Game server stand-in: an online match's battle, played here in the act shape BattleMain reads (the mbt3110 actarray).
// A plain game, not the real rules: one turn every turn_ms (arena.json "battle"); each side in seat order gets t_start (energy
// +0.5 up to 10), its puts (a player's mbt1220 inputs, answered in input_array; a rival puts the first hand card it can pay for
// into the first free lane), its units' attacks (every charge turns the unit across the lane, else the enemy job; units strike
// back), a_end and t_end. b_end when a job falls, or at the end of time (more life wins).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Bout
	{
		class Unit
		{
			public int index, cost, atk, hp, charge, pos, speed;
		}

		class Side
		{
			public Seat seat;
			public int hp, inputs;
			public double energy = 2;
			public readonly List<Unit> hand = new List<Unit>(), field = new List<Unit>();
		}

		// turns in a battle (sent as the set-up's "time")
		public static int Time => Data.Int(Data.Get("arena", "battle"), "time", 180);

		readonly Match match;
		readonly List<Side> sides = new List<Side>();
		readonly Timer timer;
		int turn;

		// the sides as Codes.Setup deals them: the first "hand" cards of each deck, indexes num*100+1...; the job's index is num
		public Bout(Match someMatch)
		{
			match = someMatch;
			JsonNode rules = Data.Get("quest", "battle");
			foreach (Seat seat in match.seats)
			{
				Side side = new Side { seat = seat, hp = Data.Int(seat.side, "def", Data.Int(rules, "def", 20)) };
				side.hand.AddRange(((JsonArray)seat.side["cards"]).Take(Data.Int(rules, "hand", 5)).Select((c, n) => Data.Card(Data.Int(c, "card_id")) is JsonObject row ? new Unit
				{
					index = seat.num * 100 + n + 1, cost = Data.Int(row, "cost"), atk = Data.Int(row, "atk"), hp = Data.Int(row, "def"), charge = Math.Max(1, Data.Int(row, "charge")),
				} : null).Where(u => u != null));
				sides.Add(side);
			}
			int ms = Data.Int(Data.Get("arena", "battle"), "turn_ms", 1000);
			timer = new Timer(_ => { lock (Program.StateLock) Turn(); }, null, ms, ms);
		}

		void Turn()
		{
			if (match.winner >= 0)
			{
				timer.Dispose();
				return;
			}
			if (turn >= Time)
			{
				int most = sides.Max(s => s.hp);
				match.Finish(sides.Count(s => s.hp == most) == 1 ? sides.First(s => s.hp == most).seat.num : 0, 1);
				return;
			}
			List<JsonObject> acts = new List<JsonObject>();
			JsonArray results = new JsonArray();
			int winner = -1;
			foreach (Side side in sides)
			{
				Side enemy = sides.First(s => s != side);
				side.energy = turn == 0 ? side.energy : Math.Min(10, side.energy + 0.5);
				acts.Add(Act(side, "t_start", new JsonObject { ["energy"] = side.energy, ["energy_up"] = 0.5, ["turn"] = turn }));
				foreach (JsonObject input in match.inputs.Where(i => Data.Int(i, "player") == side.seat.num).Skip(side.inputs).ToList())
				{
					side.inputs++;
					JsonObject put = input["input"]?["put"] as JsonObject;
					results.Add(new JsonObject { ["player"] = side.seat.num, ["input_num"] = Data.Int(input, "input_num"), ["result"] = put != null && Put(acts, side, Data.Int(put, "index"), Data.Int(put, "pos")) ? 1 : 0 });
				}
				if (side.seat.player == null && side.hand.FirstOrDefault(u => u.cost <= side.energy) is Unit choice) Put(acts, side, choice.index, Enumerable.Range(1, 3).FirstOrDefault(pos => side.field.All(u => u.pos != pos)));
				foreach (Unit unit in side.field.OrderBy(u => u.pos).ToList())
				{
					if (enemy.hp > 0 && side.field.Contains(unit) && ++unit.speed >= unit.charge) Attack(acts, side, enemy, unit);
				}
				if (enemy.hp <= 0)
				{
					winner = side.seat.num;
					break;
				}
				acts.Add(Act(side, "a_end", new JsonObject { ["cardarray"] = new JsonArray(side.field.Select(u => (JsonNode)Card(u.index, ("speed", u.speed), ("speed_max", u.charge))).ToArray()) }));
				acts.Add(Act(side, "t_end", new JsonObject { ["sp"] = 0, ["spr"] = 0 }));
			}
			turn++;
			match.Push(acts, results);
			if (winner >= 0) match.Finish(winner);
		}

		// a hand card to a free lane (1-3) it can be paid for; false when it can't
		bool Put(List<JsonObject> someActs, Side someSide, int someIndex, int somePos)
		{
			Unit unit = someSide.hand.FirstOrDefault(u => u.index == someIndex);
			if (unit == null || somePos < 1 || somePos > 3 || someSide.field.Any(u => u.pos == somePos) || someSide.energy < unit.cost) return false;
			someSide.energy -= unit.cost;
			someSide.hand.Remove(unit);
			someSide.field.Add(unit);
			(unit.pos, unit.speed) = (somePos, 0);
			someActs.Add(Act(someSide, "put", new JsonObject
			{
				["put_card"] = unit.index, ["draw_card"] = 0, ["energy"] = someSide.energy,
				["cardarray"] = new JsonArray(Card(unit.index, ("pos", somePos), ("speed", 0), ("speed_max", unit.charge), ("def", unit.hp))),
			}));
			return true;
		}

		void Attack(List<JsonObject> someActs, Side someSide, Side someEnemy, Unit someUnit)
		{
			Unit target = someEnemy.field.FirstOrDefault(u => u.pos == someUnit.pos);
			someUnit.speed = 0;
			if (target != null) target.hp = Math.Max(0, target.hp - someUnit.atk);
			else someEnemy.hp = Math.Max(0, someEnemy.hp - someUnit.atk);
			someUnit.hp = Math.Max(0, someUnit.hp - (target?.atk ?? 0));
			someActs.Add(Act(someSide, "atk", new JsonObject
			{
				["atk_card"] = someUnit.index, ["def_card"] = target?.index ?? someEnemy.seat.num,
				["cardarray"] = new JsonArray(Card(someUnit.index, ("def", someUnit.hp), ("value", -(target?.atk ?? 0))), Card(target?.index ?? someEnemy.seat.num, ("def", target?.hp ?? someEnemy.hp), ("value", -someUnit.atk))),
			}));
			foreach ((Side owner, Unit unit) in new[] { (someSide, someUnit), (someEnemy, target) }.Where(x => x.Item2?.hp <= 0))
			{
				owner.field.Remove(unit);
				someActs.Add(Act(owner, "trash", unit.index));
			}
		}

		static JsonObject Act(Side someSide, string someKey, JsonNode someValue) => new JsonObject { ["player"] = someSide.seat.num, [someKey] = someValue };

		static JsonObject Card(int someIndex, params (string key, int value)[] someValues)
		{
			JsonObject card = new JsonObject { ["index"] = someIndex };
			foreach ((string key, int value) in someValues) card[key] = value;
			return new JsonObject { ["card"] = card };
		}
	}
}
