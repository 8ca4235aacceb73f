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
	/// <summary>A quest battle from qst1210 (its time and set-up changed when asked), left to play itself to its end; its acts.</summary>
	static List<Dictionary<string, object>> PlayQuest(int time, Action<BattleMain> atStart = null, Action<Dictionary<string, object>> setUp = null)
	{
		var controller = Game.Boot();
		Game.LogIn();
		var reply = Game.Call(ConnectionCode.qst1210, new Dictionary<string, object> { { "quest_id", 1 }, { "difficulty_id", 0 }, { "deck_id", 1 } });
		if (time > 0) ((Dictionary<string, object>)reply["node_data"])["time"] = (long)time;
		setUp?.Invoke((Dictionary<string, object>)reply["node_data"]);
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

	/// <summary>The cards of an act's cardarray.</summary>
	static List<Dictionary<string, object>> CardsOf(Dictionary<string, object> act, string key)
	{
		return ((List<object>)Part(act, key)["cardarray"]).Select(c => (Dictionary<string, object>)((Dictionary<string, object>)c)["card"]).ToList();
	}

	static bool IsSkill(Dictionary<string, object> act, int skillId) { return act.ContainsKey("skill") && (long)Part(act, "skill")["skill_id"] == skillId; }

	/// <summary>A hand (or deck) of these cards at level 1, indexed from first on.</summary>
	static Dictionary<string, object> Cards(int first, params int[] cardIds)
	{
		return new Dictionary<string, object> { { "cardarray", cardIds.Select((id, i) => (object)new Dictionary<string, object> {
			{ "card", new Dictionary<string, object> { { "index", (long)(first + i) }, { "card_id", (long)id }, { "lv", 1L } } } }).ToList() } };
	}

	/// <summary>The set-up with these hands, no decks to draw from, and a fixed seed.</summary>
	static Action<Dictionary<string, object>> Hands(int[] mine, int[] enemy)
	{
		return data => {
			data["seed"] = 1L;
			data["hand_cards"] = Cards(101, mine);
			data["enemy_hand_cards"] = Cards(201, enemy);
			data.Remove("deck_cards");
			data.Remove("enemy_deck_cards");
		};
	}

	static BattleMain.BattlePlayer[] Players(BattleMain main) { return Game.Get<BattleMain.BattlePlayer[]>(main, "battlePlayers"); }

	static void Input(BattleMain main, Dictionary<string, object> input)
	{
		BattleInstance.Instance.ActManagerInput(Players(main)[0].playerNum, input, r => Assert.True(r > 0, "refused: " + Json.Serialize(input)));
	}

	/// <summary>Once the energy shown is there, puts the hand card into the lane (select: the chosen target), and waits until the screen shows it.</summary>
	static void Put(BattleMain main, int index, int lane, int select = 0)
	{
		var me = Players(main)[0];
		var card = me.handCards.First(c => c.index == index);
		Game.RunUntil(() => card.Cost <= me.energy_f, 60 * 20, "energy for " + card.name);
		Input(main, BattleMain.IDictionaryPut(index, lane, select));
		Game.RunUntil(() => me.fieldCards.Contains(card), 300, "the put of " + card.name);
	}

	[Fact]
	public void TurnsGoRoundThePlayersInOrderEachFromTStartToTEnd()
	{
		var logged = new List<string>();
		Debug.logged += logged.Add;
		List<Dictionary<string, object>> acts;
		try { acts = PlayQuest(0); }
		finally { Debug.logged -= logged.Add; }
		// BattleMain knows every act it is sent (none is logged as an error act)
		Assert.Contains(acts, a => a.ContainsKey("put"));
		Assert.DoesNotContain("err act", logged);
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

	[Fact]
	public void SkillEffectsChangeTheCardsTheyHitAsTheScreenShowsThem()
	{
		// the ninja's SP: the enemy units' attack counts stop for 10 turns (SPEED_STOP), a card of cost 2 or less is called
		// (SUMMON_R1COST_ADD) and its max HP made 5 (HPM_MOV on NEW_CARD_R1)
		BattleMain.BattleCard unit = null;
		var acts = PlayQuest(10, main => {
			var players = Players(main);
			Game.RunUntil(() => players[1].fieldCards.Count > 0, 60 * 10, "an enemy unit");
			unit = players[1].fieldCards[0];
			BattleInstance.Instance.SetPlayerSP(10);
			Input(main, BattleMain.IDictionarySP(2, 0));
			Game.RunUntil(() => players[0].fieldCards.Count > 0 && players[0].fieldCards[0].effectSkillList.Count > 0, 600, "the SP's skills");
			Assert.Equal(SKILL_EFFECT.SPEED_STOP, unit.effectSkillList.Single().effect);
			var called = players[0].fieldCards.Single();
			Assert.Equal(SKILL_EFFECT.HPM_MOV, called.effectSkillList.Single().effect);
			Assert.Equal(5, called.HPMax);
			Assert.Equal(5, called.HP);
			Assert.True(called.CardStatus.cost <= 2);
		}, data => {
			((Dictionary<string, object>)((List<object>)data["pc_status"])[0])["job_id"] = 21L;
			Hands(new[] { 2 }, new[] { 16, 16 })(data);
		});
		// while stopped, the unit's count stays where it was and count_skill counts the turns down
		var afterSP = acts.SkipWhile(a => !a.ContainsKey("sp")).ToList();
		Func<Dictionary<string, object>, bool> isUnit = c => (long)c["index"] == unit.index;
		Assert.Single(afterSP.Where(a => a.ContainsKey("a_end")).SelectMany(a => CardsOf(a, "a_end")).Where(isUnit).Select(c => c["speed"]).Distinct());
		var left = afterSP.Where(a => a.ContainsKey("count_skill")).SelectMany(a => CardsOf(a, "count_skill")).Where(isUnit)
			.Select(c => ((Dictionary<string, object>)((Dictionary<string, object>)((List<object>)c["effectarray"])[0])["effect"])["p1"]).ToList();
		Assert.NotEmpty(left);
		Assert.Equal(Enumerable.Range(0, left.Count).Select(i => (object)(9L - i)), left);
	}

	[Fact]
	public void SkillsHitTheTargetsTheirKindNamesAndThePlayerChose()
	{
		PlayQuest(40, main => {
			var players = Players(main);
			// a put's chosen friend (SELECT) gets 鼓舞, the other does not
			Put(main, 101, 1);
			Put(main, 102, 3);
			Put(main, 103, 2, 102);
			var chosen = players[0].fieldCards.First(c => c.index == 102);
			Game.RunUntil(() => chosen.effectSkillList.Count > 0, 300, "鼓舞");
			Assert.Equal(chosen.CardStatus.atk + 1, chosen.Atk);
			Assert.DoesNotContain(players[0].fieldCards.First(c => c.index == 101).effectSkillList, s => s.skillId == 5);
			// the SP's chosen enemy (SELECT_ENEMY) is destroyed, not the first one
			Game.RunUntil(() => players[1].fieldCards.Count >= 2, 60 * 30, "two enemy units");
			var target = players[1].fieldCards.Last();
			BattleInstance.Instance.SetPlayerSP(10);
			Input(main, BattleMain.IDictionarySP(1, target.index));
			Game.RunUntil(() => players[1].trashCards.Contains(target), 600, "一刀両断");
			Assert.Single(players[1].fieldCards);
		}, Hands(new[] { 2, 2, 1 }, new[] { 16, 16 }));
	}

	[Fact]
	public void SkillsFireOnTheirTriggerAtTargetsMeetingTheirConditions()
	{
		BattleMain.BattleCard archer = null;
		var acts = PlayQuest(20, main => {
			var players = Players(main);
			Game.RunUntil(() => players[1].fieldCards.Count > 0, 60 * 10, "the archer");
			archer = players[1].fieldCards[0];
			Put(main, 101, 2);						// 見張りの兵: 警戒 when a card is put, at an undamaged enemy unit
			Put(main, 102, archer.battlePosition, archer.index);	// 荒野の闘士: 挑発 at a unit of max HP 3 or more only
		}, Hands(new[] { 9, 3 }, new[] { 6 }));
		Func<Dictionary<string, object>, string> key = a => a.Keys.First(k => k != "num" && k != "player");
		int firstPut = acts.FindIndex(a => a.ContainsKey("put") && (long)a["player"] == 1);
		int secondPut = acts.FindLastIndex(a => a.ContainsKey("put") && (long)a["player"] == 1);
		// PUT: 警戒 fires at each put, its own and the next card's, on the undamaged archer (NON_DAMAGED)
		foreach (int put in new[] { firstPut, secondPut }) {
			Assert.True(IsSkill(acts[put + 1], 15), key(acts[put + 1]));
			Assert.Equal((long)archer.index, CardsOf(acts[put + 1], "skill").Single()["index"]);
		}
		// 挑発 finds the archer's max HP of 2 under its UPPER_HPM 3: it hits nothing
		Assert.DoesNotContain(acts, a => IsSkill(a, 7));
		// DESTROY_SELF: the archer's 最後の一矢 is shot before it goes to the trash
		int shot = acts.FindIndex(a => IsSkill(a, 12));
		Assert.Equal((long)archer.index, Part(acts[shot], "skill")["use_card"]);
		Assert.True(shot < acts.FindIndex(a => a.ContainsKey("trash") && (long)a["trash"] == archer.index));
	}

	[Fact]
	public void TheEnergyGainedFillsTheSPSoThatAPlayerUsesItInABattle()
	{
		var acts = PlayQuest(0, main => {
			var me = Players(main)[0];
			bool used = false;
			Game.RunUntil(() => {
				if (BattleMain.Instance == null) return true;
				var card = me.handCards.Where(c => c.Cost <= me.energy_f).OrderBy(c => c.Cost).FirstOrDefault();
				int lane = Enumerable.Range(1, 3).FirstOrDefault(l => !me.fieldCards.Any(c => c.battlePosition == l));
				if (card != null && lane > 0 && !Game.Get<List<Dictionary<string, object>>>(main, "oActList").Any(a => a.ContainsKey("put")))
					BattleInstance.Instance.ActManagerInput(me.playerNum, BattleMain.IDictionaryPut(card.index, lane, 0), r => { });
				if (!used && me.jobCard.sp >= me.jobCard.spAttack1.spCost)
					BattleInstance.Instance.ActManagerInput(me.playerNum, BattleMain.IDictionarySP(me.jobCard.spAttack1.spId, 0), r => used = r > 0);
				return false;
			}, 60 * 400, "battle end");
		}, data => data["seed"] = 1L);
		// each turn the SP reserve (10 a SP) grows by the energy gained, none while an ENERGY_STOP holds it
		var mine = acts.Where(a => Player(a) == 1).TakeWhile(a => !a.ContainsKey("sp")).ToList();
		long reserve = 0, gained = 0;
		foreach (var act in mine) {
			if (act.ContainsKey("t_start") && (long)Part(act, "t_start")["turn"] > 0)
				gained = Convert.ToDouble(Part(act, "t_start")["energy"]) < 10 ? (long)(10 * Convert.ToDouble(Part(act, "t_start")["energy_up"])) : -1;
			if (!act.ContainsKey("t_end")) continue;
			long now = 10 * (long)Part(act, "t_end")["sp"] + (long)Part(act, "t_end")["spr"];
			if (gained >= 0) Assert.Equal(reserve + gained, now);
			reserve = now;
		}
		// and the SP is there before the battle ends
		Assert.Contains(acts, a => a.ContainsKey("sp") && Player(a) == 1);
	}
}
