using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward list page: rows of rewards per condition, with a tab button for each of the three reward kinds.
/// </summary>
public class ArcadeVer2Reward : MonoBehaviour {

	public GameObject				prefabScrollItem;
	public GameObject				prefabScrollItemChild;
	public GameObject				scrollContent;

	public Button					btnGradeReachingReward;
	public Button					btnRankingReward;
	public Button					btnGradeEvaluationReward;

	#region - ボタンイベント登録

	public void SettingBtnGradeReachingRewardEvent(Action someBtnEvent) {
		btnGradeReachingReward.onClick.RemoveAllListeners();
		btnGradeReachingReward.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnRankingRewardEvent(Action someBtnEvent) {
		btnRankingReward.onClick.RemoveAllListeners();
		btnRankingReward.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnGradeEvaluationRewardEvent(Action someBtnEvent) {
		btnGradeEvaluationReward.onClick.RemoveAllListeners();
		btnGradeEvaluationReward.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion
}
