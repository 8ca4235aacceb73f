/*
 * Holds the references for the arena top screen and lets the caller attach actions to its six
 * buttons. The texts, the grade image, the deck module and the next-grade module are public fields
 * that other code fills in; this class itself only registers clicks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arena top page: grade, trophies, ranking, event period, the deck in use and the match, ranking, reward and replay buttons.
/// </summary>
public class ArcadeVer2Top : MonoBehaviour {

	public Image					imgGrade;
	public Text						txtGrade;
	public Text						txtRankMatchBase;
	public Text						txtPeriod;
	public Text						txtRanking;
	public GameObject				rankingViewParent;
	public Text						txtTrophyBase;
	public Text						txtTrophy;

	public GameObject				deckSelectModule;
	public NextGradeInfoModule		nextGradeInfoModule;

	public Button					btnFreeMatch;
	public Button					btnClassMatch;
	public Button					btnPrivateMatch;
	public Button					btnRanking;
	public Button					btnReward;
	public Button					btnReplay;

	#region - ボタンイベント登録

	/// <summary>
	/// Every Setting method clears the button's listeners before adding one, so each button runs
	/// only the latest action given. Calling a setter again is how a caller changes what a button
	/// does.
	/// </summary>
	public void SettingBtnFreeMatchEvent(Action someBtnEvent) {
		btnFreeMatch.onClick.RemoveAllListeners();
		btnFreeMatch.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnClassMatchEvent(Action someBtnEvent) {
		btnClassMatch.onClick.RemoveAllListeners();
		btnClassMatch.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnPrivateMatchEvent(Action someBtnEvent) {
		btnPrivateMatch.onClick.RemoveAllListeners();
		btnPrivateMatch.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnRankingEvent(Action someBtnEvent) {
		btnRanking.onClick.RemoveAllListeners();
		btnRanking.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnRewardEvent(Action someBtnEvent) {
		btnReward.onClick.RemoveAllListeners();
		btnReward.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnReplayEvent(Action someBtnEvent) {
		btnReplay.onClick.RemoveAllListeners();
		btnReplay.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion
}
