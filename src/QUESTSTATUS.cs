using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestData
{
	public int QUEST_ID;
	public string NAME;
	public int PAGE_ID;
	public int SYMBOL_ID;
}

/// <summary>
/// Asset holding the quest rows, one QuestData per quest.
/// </summary>
public class CSVQuestData : ScriptableObject
{
	public List<QuestData> questData;
}

public class QUESTSTATUS
{
	private static Dictionary<int, QuestData> _questDic = null;

	/// <summary>
	/// The "quest" CSV in the "csv" asset bundle, keyed by QUEST_ID (1 to the number of quests), built once.
	/// </summary>
	public static Dictionary<int, QuestData> QuestDic {
		get {
			if (_questDic == null) {
				_questDic = new Dictionary<int, QuestData>();
				CSVQuestData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVQuestData>("csv", "quest");
				foreach (QuestData row in data.questData) {
					_questDic.Add(row.QUEST_ID, row);
				}
			}
			return _questDic;
		}
	}
}
