using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Private match page: create a room or enter one by its number.
/// </summary>
public class ArcadeVer2RoomSelect : MonoBehaviour {

	public Button					btnRoomCreate;
	public Button					btnRoomEntry;

	#region - ボタンイベント登録

	public void SettingBtnRoomCreateEvent(Action someBtnEvent) {
		btnRoomCreate.onClick.RemoveAllListeners();
		btnRoomCreate.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnRoomEntryEvent(Action someBtnEvent) {
		btnRoomEntry.onClick.RemoveAllListeners();
		btnRoomEntry.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion
}
