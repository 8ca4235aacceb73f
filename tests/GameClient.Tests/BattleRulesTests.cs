using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the local battle engine plays by, read from the acts of quest battles played on it through BattleMain.
/// </summary>
public class BattleRulesTests
{
	/// <summary>A quest battle from qst1210 (its time changed when asked), left to play itself to its end; its acts.</summary>
	static List<Dictionary<string, object>> PlayQuest(int time, Action<BattleMain> atStart = null)
	{
		var controller = Game.Boot();
		Game.LogIn();
		var reply = Game.Call(ConnectionCode.qst1210, new Dictionary<string, object> { { "quest_id", 1 }, { "difficulty_id", 0 }, { "deck_id", 1 } });
		if (time > 0) ((Dictionary<string, object>)reply["node_data"])["time"] = (long)time;
		UserData.Instance.DataFromQst1210 = Json.Serialize(reply);
		UserData.Instance.Battletype = BattleMode.VSCPU;
		controller.GotoNextScene(SceneName.BATTLE, true);
		Game.RunUntil(() => BattleMain.Instance != null && Game.Get<bool>(BattleMain.Instance, "isBattleStart"), 1200, "battle start");
		atStart?.Invoke(BattleMain.Instance);
		Game.RunUntil(() => GameObject.Find("Quest") != null, 60 * 400, "battle end");
		return ((List<object>)UserData.Instance.BattleActarray).Cast<Dictionary<string, object>>().Select(a => (Dictionary<string, object>)a["act"]).ToList();
	}

	static long Player(Dictionary<string, object> act) { return act.ContainsKey("player") ? (long)act["player"] : 0; }

	static Dictionary<string, object> Part(Dictionary<string, object> act, string key) { return (Dictionary<string, object>)act[key]; }

	[Fact]
	public void TurnsGoRoundThePlayersInOrderEachFromTStartToTEnd()
	{
		var acts = PlayQuest(0);
		// every second a turn: player 1 then player 2, numbered from 0
		var starts = acts.Where(a => a.ContainsKey("t_start")).Select(a => (Part(a, "t_start")["turn"], Player(a))).ToList();
		Assert.Equal(Enumerable.Range(0, starts.Count).Select(i => ((object)(long)(i / 2), (long)(i % 2 + 1))), starts);
		// a player's acts lie between its t_start and its t_end; the attacks before a_end
		long current = 0;
		string last = null;
		foreach (var act in acts.TakeWhile(a => !a.ContainsKey("b_end"))) {
			string key = act.Keys.First(k => k != "num" && k != "player");
			if (key == "t_start") { Assert.True(last == null || last == "t_end"); current = Player(act); }
			else Assert.Equal(current, Player(act));
			if (key == "atk") Assert.NotEqual("a_end", last);
			last = key;
		}
		// the energy starts at 2 and rises by 0.5 a turn
		var first = acts.Where(a => a.ContainsKey("t_start") && Player(a) == 1).Take(2).Select(a => Convert.ToDouble(Part(a, "t_start")["energy"])).ToList();
		Assert.Equal(2.0, first[0]);
		Assert.Equal(0.5, Convert.ToDouble(Part(acts.First(a => a.ContainsKey("t_start")), "t_start")["energy_up"]));
		Assert.True(first[1] <= 2.5);
	}

	[Fact]
	public void APutIsRefusedWhenTheCardCostsTooMuchOrTheLaneIsTakenOrTheCardIsNotInHand()
	{
		var results = new List<int>();
		PlayQuest(0, main => {
			var me = Game.Get<BattleMain.BattlePlayer[]>(main, "battlePlayers")[0];
			var hand = me.handCards.OrderBy(c => c.Cost).ToList();
			Action<BattleMain.BattleCard, int> put = (card, lane) => BattleInstance.Instance.ActManagerInput(me.playerNum, BattleMain.IDictionaryPut(card.index, lane, 0), results.Add);
			put(hand.Last(), 1);		// cost 5 against energy 2
			put(hand[0], 1);			// accepted: the cheapest into lane 1
			put(hand[1], 1);			// lane 1 has a put waiting
			put(hand[0], 2);			// the card has a put waiting
			put(me.jobCard, 3);			// not a hand card
		});
		Assert.True(results[0] < 0);
		Assert.True(results[1] > 0);
		Assert.True(results.Skip(2).All(r => r < 0));
		var inputs = ((List<object>)UserData.Instance.BattleInputarray).Cast<Dictionary<string, object>>().ToList();
		Assert.Single(inputs);
	}

	[Fact]
	public void TheBattleEndsWhenAPlayerFallsOrTimeIsUp()
	{
		// left alone, the enemy's units bring the player's job down: the other group wins
		var acts = PlayQuest(0);
		var end = acts.Last();
		Assert.Single(acts, a => a.ContainsKey("b_end"));
		Assert.Equal(2L, Part(end, "b_end")["win"]);
		Assert.Equal(0L, Part(end, "b_end")["time_up"]);
		var log = (Dictionary<string, object>)UserData.Instance.BattleLog;
		Assert.Equal(0L, ((List<object>)log["status"]).Cast<Dictionary<string, object>>().First(s => (long)s["player"] == 1)["def"]);
		Assert.Equal(2, UserData.Instance.IsClear);

		// time up after 3 turns with no damage: the higher HP (the player's 20 against 15) wins
		acts = PlayQuest(3);
		end = acts.Last();
		Assert.Equal(1L, Part(end, "b_end")["time_up"]);
		Assert.Equal(1L, Part(end, "b_end")["win"]);
		Assert.Equal(3L, ((Dictionary<string, object>)UserData.Instance.BattleLog)["turn"]);
		Assert.Equal(1, UserData.Instance.IsClear);
	}
}
