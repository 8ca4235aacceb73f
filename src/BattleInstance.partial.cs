/*
 * Fills in BattleInstance's partial hooks. Acts and input results go to BattleMain's act manager,
 * and card, SP, job and enemy values are copied out of the static master dictionaries. The Load
 * methods that check their dictionary leave the ref values unchanged when the id is missing, so
 * the caller's defaults stand. LoadCard and LoadCardIds read without such a check. Skills from
 * cards and from SP attacks both pass through ToBtSkill.
 */
using System.Collections.Generic;

/// <summary>
/// BattleInstance の接続部: アクトと入力結果を BattleMain へ渡し、カード・技・SP・ジョブ・敵のマスタを
/// csv (CardStatus, SPAttack と Skill, JOBSTATUS, BattleEnemy) から読む。BattleMain と一緒にビルドに入る。
/// </summary>
public partial class BattleInstance
{
	// オンライン対戦の mbt3110 actarray と同じく oActList へ
	partial void SendAct(Dictionary<string, object> act)
	{
		BattleMain.ActManagerAdd(act);
	}

	// 入力の結果 (mbt3110 の input_array と同じ。result 0 で BattleMain が取り消す)
	partial void SendInputResult(int playerNum, int inputNum, int result)
	{
		// The result is wrapped in a one-element list holding a dictionary whose numbers are boxed
		// as long.
		Dictionary<string, object> inputObj = new Dictionary<string, object>();
		inputObj["player"] = (long)playerNum;
		inputObj["input_num"] = (long)inputNum;
		inputObj["result"] = (long)result;
		BattleMain.ActManagerInputNum(new List<object> { inputObj });
	}

	// レベルの成長込みの値 (BattleMain の BattleCard と同じ CardStatus から)
	static partial void LoadCard(BtCard card)
	{
		CardStatus status = new CardStatus(card.cardId, card.lv, card.index);
		card.cost = status.cost;
		card.atk = status.atk;
		// hp and hpMax both start from the status's def value, so a loaded card begins at full
		// health.
		card.hp = status.def;
		card.hpMax = status.def;
		card.charge = status.charge;
		card.skills = status.skillList.ConvertAll(ToBtSkill);
	}

	static partial void LoadJobSP(int jobId, ref int spId)
	{
		if(JOBSTATUS.JobDic.ContainsKey(jobId)) {
			// Only the job's first SP slot is used.
			spId = JOBSTATUS.JobDic[jobId].SP_ID_1;
		}
	}

	static partial void LoadEnemySP(int enemyId, ref int spId)
	{
		if(BattleEnemy.EnemyDic.ContainsKey(enemyId)) {
			spId = BattleEnemy.EnemyDic[enemyId].sp1;
		}
	}

	static partial void LoadSP(int spId, ref int cost, ref int recast)
	{
		if(SPAttack.SpDic.ContainsKey(spId)) {
			cost = SPAttack.SpDic[spId].cost;
			recast = SPAttack.SpDic[spId].recast;
		}
	}

	static partial void LoadSPSkills(int spId, List<BtSkill> skills)
	{
		if(SPAttack.SpDic.ContainsKey(spId)) {
			skills.AddRange(new SPAttack(spId).skillList.ConvertAll(ToBtSkill));
		}
	}

	static partial void LoadEnemyLines(int enemyId, ref int messageCount, ref int seCount)
	{
		if(BattleEnemy.EnemyDic.ContainsKey(enemyId)) {
			// Only the lengths of the enemy's message and sound arrays are copied, not their
			// contents.
			messageCount = BattleEnemy.EnemyDic[enemyId].messageArray.Length;
			seCount = BattleEnemy.EnemyDic[enemyId].seArray.Length;
		}
	}

	static partial void LoadCardIds(List<int> cardIds)
	{
		cardIds.AddRange(CardStatus.CardStatusDic.Keys);
	}

	/// <summary>
	/// Copies a master Skill field by field; EffP1 and EffP2 land in p1 and p2.
	/// </summary>
	private static BtSkill ToBtSkill(Skill skill)
	{
		BtSkill btSkill = new BtSkill();
		btSkill.skillId = skill.skillId;
		btSkill.trigger = skill.trigger;
		btSkill.con1 = skill.con1;
		btSkill.con2 = skill.con2;
		btSkill.conP = skill.conP;
		btSkill.target = skill.target;
		btSkill.effect = skill.effect;
		btSkill.continuation = skill.continuation;
		btSkill.p1 = skill.EffP1;
		btSkill.p2 = skill.EffP2;
		btSkill.value = skill.value;
		return btSkill;
	}
}
