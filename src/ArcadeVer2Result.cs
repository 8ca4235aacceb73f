using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle result page: win or loss, grade emblem, gold and trophy changes, grade announcement and win streak.
/// </summary>
public class ArcadeVer2Result : MonoBehaviour {

	public Text						txtTitle;
	public Image					imgEmblem;
	public GameObject				objWinImage;
	public GameObject				objLoseImage;

	public Text						txtGold;
	public Text						txtGoldResultBefore;
	public Text						txtGoldArrow;
	public Text						txtGoldResultAfter;

	public Text						txtTrophy;
	public Text						txtTrophyResultBefore;
	public Text						txtTrophyArrow;
	public Text						txtTrophyResultAfter;

	public Text						txtAnnounce;
	public GameObject				objStreak;
	public Text						txtStreak;

	public Button					btnDisplay;

	#region - ボタンイベント登録

	public void SettingBtnDisplayEvent(Action someBtnEvent) {
		btnDisplay.onClick.RemoveAllListeners();
		btnDisplay.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion
}
