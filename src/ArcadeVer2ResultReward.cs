using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle reward page: a row per reward condition under scrollContent, and the button that goes on.
/// </summary>
public class ArcadeVer2ResultReward : MonoBehaviour {

	public GameObject				prefabScrollItem;
	public GameObject				prefabScrollItemChild;
	public GameObject				scrollContent;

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
