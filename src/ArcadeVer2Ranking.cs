using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranking page: one page of rows under scrollContent, the page number, the user's own ranking and trophies, and the view and page buttons.
/// </summary>
public class ArcadeVer2Ranking : MonoBehaviour {

	public GameObject				prefabScrollItem;
	public GameObject				scrollContent;

	public Text						txtPage;
	public Text						txtRanking;
	public Text						txtTrophy;

	public Button					btnTopPlayerRanking;
	public Button					btnMyRanking;
	public Button					btnBeforePage;
	public Button					btnAfterPage;

	#region - ボタンイベント登録

	public void SettingBtnTopPlayerRankingEvent(Action someBtnEvent) {
		btnTopPlayerRanking.onClick.RemoveAllListeners();
		btnTopPlayerRanking.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnMyRankingEvent(Action someBtnEvent) {
		btnMyRanking.onClick.RemoveAllListeners();
		btnMyRanking.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnBeforePageEvent(Action someBtnEvent) {
		btnBeforePage.onClick.RemoveAllListeners();
		btnBeforePage.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnAfterPageEvent(Action someBtnEvent) {
		btnAfterPage.onClick.RemoveAllListeners();
		btnAfterPage.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion
}
