/*
 * Loads the challenge quest rows from the "challenge_quest" asset in the "csv" bundle the first
 * time ChallengeQuest is read, and keeps them in a static list. Every later read returns that same
 * list object, so a change made by one caller is seen by all.
 */
using System.Collections.Generic;

[System.Serializable]
public class ChallengeQuestData
{
	public int CHALLENGE_ID;
	public int QUEST_ID;
	public string NAME;
	public string SUM;
	public int COST;
	public int ENEMY_ID;
	public int TURN_ATTACK;
	public int TA_REWARD_SET_ID;
	public int MULTI_LOTTERY_SET_ID;
	public int MULTI_REWARD_SET_ID;
	public int EXP;
	public int JOB_EXP;
	public int GOLD;
}

public class CSVChallengeQuestData : UnityEngine.ScriptableObject
{
	public List<ChallengeQuestData> challengeQuestData;
}
public class CHALLENGEQUESTSTATUS
{
	private static List<ChallengeQuestData> _ChallengeQuest;
	public static List<ChallengeQuestData> ChallengeQuest
	{
		get
		{
			if (_ChallengeQuest == null)
			{
				_ChallengeQuest = new List<ChallengeQuestData>();

				CSVChallengeQuestData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVChallengeQuestData>("csv", "challenge_quest");

				foreach(ChallengeQuestData cdata in data.challengeQuestData)
				{
					// The list is new, but its elements are the same row objects that the asset
					// holds, in the asset's order.
					_ChallengeQuest.Add(cdata);
				}
			}
			return _ChallengeQuest;
		}
	}
}
