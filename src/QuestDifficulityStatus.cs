/*
 * Holds per-quest difficulty rows read from an asset and serves them through a lazily built static
 * dictionary. The first read of QuestDic loads the asset, and later reads reuse the cached
 * dictionary.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class QuestDifficulityData{
    public int QUEST_ID;
    public int DIFFICULITY_ID;
	public string NAME;
	public string SUM;
	public int COST;
	public int SYMBOL_ID;
	public int STORY;
	public int ENEMY_ID;
	public int TURN_ATTACK;
	public int TA_REWARD_SET_ID;
	public int MULTI_LOTTERY_SET_ID;
	public int MULTI_REWARD_SET_ID;
	public int EXP;
	public int JOB_EXP;
	public int GOLD;
}

public class CSVQuestDifficulityData : UnityEngine.ScriptableObject{
	public List<QuestDifficulityData> questDifficulityData;
}

public class QUESTDIFFICULITYSTATUS{
	static Dictionary<int, QuestDifficulityData> _questDifficulityDic = null;

	public static Dictionary<int, QuestDifficulityData> QuestDic{
		get{
			if(_questDifficulityDic == null){
				_questDifficulityDic = new Dictionary<int, QuestDifficulityData>();
				CSVQuestDifficulityData qst = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVQuestDifficulityData>("csv", "quest_difficulty");
				for(int i = 0; i < qst.questDifficulityData.Count; ++i){
					// Keys are row positions in the asset list, not QUEST_ID, so the third row is
					// stored under key 2.
					int id = i;
					_questDifficulityDic.Add(id, qst.questDifficulityData[i]);
				}
			}
			return _questDifficulityDic;
		}
	}
}
