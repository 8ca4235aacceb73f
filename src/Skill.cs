/*
 * Copies rows of the "skill" table into new Skill objects. The first Skill(int) call loads the
 * table from the "csv" asset bundle into a static cache keyed by skillId, and each later call
 * copies one cached row's public fields. Because the copy holds its own EffP1, EffP2 and
 * userIndex, battle code can change those without touching the cached row. GetColorCode turns an
 * effect into the hex colour for a skill's name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding the skill rows, one Skill per skill id.
/// </summary>
public class CSVSkillData : ScriptableObject
{
	public List<Skill> skillData;
}

/// <summary>
/// スキル。"skill" テーブルの行をコピーして使う (EffP1/EffP2/userIndex はバトル中に書き換わる)
/// </summary>
[System.Serializable]
public class Skill
{
	/// <summary>
	/// Filled once by the first Skill(int) call and shared by every later one; a duplicate skillId
	/// in the table makes Add throw there.
	/// </summary>
	private static Dictionary<int, Skill> skillDic = null;

	public int skillId;
	public string name;
	public string sum;
	public string effSum;
	public int icon;
	public SKILL_TRIGGER trigger;
	public SKILL_CON con1;
	public SKILL_CON con2;
	public int conP;
	public SKILL_TARGET target;
	public SKILL_EFFECT effect;
	public SKILL_CONTINUE continuation;
	public int EffP1;
	public int EffP2;
	public int value;
	public SKILL_GE_TYPE geType;
	public string geAll;
	public string geTar1;
	public string geTar2;
	public string seAll;
	public string seTar1;
	public string seTar2;
	public int userIndex;

	public Skill() { }

	/// <summary>
	/// Copies the row of the "skill" table with this id; throws KeyNotFoundException for an unknown id.
	/// </summary>
	public Skill(int skillId)
	{
		if (skillDic == null) {
			skillDic = new Dictionary<int, Skill>();
			CSVSkillData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVSkillData>("csv", "skill");
			foreach (Skill row in data.skillData) {
				skillDic.Add(row.skillId, row);
			}
		}
		Skill source = skillDic[skillId];
		// GetFields() with no flags lists only public fields, so the private static skillDic is
		// skipped and every row field above is copied from the cached source.
		foreach (var field in typeof(Skill).GetFields()) {
			field.SetValue(this, field.GetValue(source));
		}
	}

	/// <summary>
	/// スキル名の色 (リッチテキストの16進カラー、#なし)。強化は赤、弱体は青、召喚は緑、その他は黄
	/// </summary>
	public static string GetColorCode(SKILL_EFFECT effect)
	{
		// Example: SHIELD gives FF6E6E and SUMMON_ADD gives 6EFF8C; any effect not listed here
		// falls to FFE600.
		switch (effect) {
			case SKILL_EFFECT.STATUS_UP:
			case SKILL_EFFECT.HPM_MOV:
			case SKILL_EFFECT.SHIELD:
				return "FF6E6E";
			case SKILL_EFFECT.STATUS_DOWN:
			case SKILL_EFFECT.COUNTER_DOWN:
			case SKILL_EFFECT.SPEED_STOP:
			case SKILL_EFFECT.ENERGY_STOP:
			case SKILL_EFFECT.CANCEL:
				return "6EB4FF";
			case SKILL_EFFECT.SUMMON:
			case SKILL_EFFECT.SUMMON_ADD:
			case SKILL_EFFECT.SUMMON_DECK_R1COST_ADD:
			case SKILL_EFFECT.SUMMON_R1COST_ADD:
				return "6EFF8C";
			default:
				return "FFE600";
		}
	}
}
