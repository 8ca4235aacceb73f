// Game server stand-in: the server's part of the game's own battle engine (src/BattleInstance.cs, compiled into the stand-in):
// its acts and input results are kept for the bout that runs it, its master data is read from data/csv.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;

public partial class BattleInstance
{
	// what the battle sent since the bout last took it: acts, and input results as mbt3110's input_array has them
	public readonly List<Dictionary<string, object>> acts = new List<Dictionary<string, object>>();
	public readonly List<Dictionary<string, object>> inputResults = new List<Dictionary<string, object>>();

	partial void SendAct(Dictionary<string, object> act)
	{
		acts.Add(act);
	}

	partial void SendInputResult(int playerNum, int inputNum, int result)
	{
		inputResults.Add(new Dictionary<string, object> { { "player", (long)playerNum }, { "input_num", (long)inputNum }, { "result", (long)result } });
	}

	// a seat with no player at it: the engine plays it as it plays an npc
	public void SetComputer(int somePlayerNum)
	{
		players.Find(p => p.playerNum == somePlayerNum).isNpc = true;
	}

	// the job card's HP of a player
	public int HP(int somePlayerNum)
	{
		return players.Find(p => p.playerNum == somePlayerNum).jobCard.hp;
	}

	// the card at its level, as CardStatus.SetStat grows it (A atk, D def, H charge, P both, S the upSkills)
	static partial void LoadCard(BtCard card)
	{
		JsonObject row = Data.Card(card.cardId);
		string growth = Data.Text(row, "growth");
		(card.cost, card.atk, card.hp, card.charge) = (Data.Int(row, "cost"), Data.Int(row, "atk"), Data.Int(row, "def"), Data.Int(row, "charge"));
		bool isSuper = false;
		foreach (char g in growth.Take(card.lv - 1))
		{
			card.atk += g == 'A' || g == 'P' ? 1 : 0;
			card.hp += g == 'D' || g == 'P' ? 1 : 0;
			card.charge += g == 'H' ? 1 : 0;
			isSuper |= g == 'S';
		}
		card.hpMax = card.hp;
		card.skills = Skills(row, isSuper ? "upSkill" : "skill");
	}

	static partial void LoadJobSP(int jobId, ref int spId)
	{
		spId = Data.Int(Row("job", "JOB_ID", jobId), "SP_ID_1", spId);
	}

	static partial void LoadEnemySP(int enemyId, ref int spId)
	{
		spId = Data.Int(Row("enemy", "enemy_id", enemyId), "sp1", spId);
	}

	static partial void LoadSP(int spId, ref int cost, ref int recast)
	{
		JsonObject row = Row("sp", "sp_id", spId);
		(cost, recast) = (Data.Int(row, "cost", cost), Data.Int(row, "recast", recast));
	}

	static partial void LoadSPSkills(int spId, List<BtSkill> skills)
	{
		skills.AddRange(Skills(Row("sp", "sp_id", spId), "skill"));
	}

	static partial void LoadEnemyLines(int enemyId, ref int messageCount, ref int seCount)
	{
		JsonObject row = Row("enemy", "enemy_id", enemyId);
		(messageCount, seCount) = ((row?["messageArray"] as JsonArray)?.Count ?? 0, (row?["seArray"] as JsonArray)?.Count ?? 0);
	}

	static partial void LoadCardIds(List<int> cardIds)
	{
		cardIds.AddRange(Data.Rows("cardstatus").Select(r => Data.Int(r, "card_id")));
	}

	static JsonObject Row(string someTable, string someKey, int someId) => Data.Rows(someTable).FirstOrDefault(r => Data.Int(r, someKey) == someId);

	// the skill rows named in someRow's someName1..5 (0 is an empty slot)
	static List<BtSkill> Skills(JsonObject someRow, string someName)
	{
		return Enumerable.Range(1, 5).Select(i => Row("skill", "skillId", Data.Int(someRow, someName + i))).Where(r => r != null).Select(r => new BtSkill
		{
			skillId = Data.Int(r, "skillId"), trigger = Enum.Parse<SKILL_TRIGGER>(Data.Text(r, "trigger")), con1 = Enum.Parse<SKILL_CON>(Data.Text(r, "con1")),
			con2 = Enum.Parse<SKILL_CON>(Data.Text(r, "con2")), conP = Data.Int(r, "conP"), target = Enum.Parse<SKILL_TARGET>(Data.Text(r, "target")),
			effect = Enum.Parse<SKILL_EFFECT>(Data.Text(r, "effect")), continuation = Enum.Parse<SKILL_CONTINUE>(Data.Text(r, "continuation")),
			p1 = Data.Int(r, "EffP1"), p2 = Data.Int(r, "EffP2"), value = Data.Int(r, "value"),
		}).ToList();
	}
}
