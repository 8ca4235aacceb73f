using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Private room page: the room number, both members with their ready marks and messages, the deck in use, and the room buttons.
/// </summary>
public class ArcadeVer2Room : MonoBehaviour {

	public Text						txtRoomNumber;
	public Text						txtMyName;
	public Text						txtMyMessage;
	public GameObject				objMyReady;
	public Text						txtOpponentName;
	public Text						txtOpponentMessage;
	public GameObject				objOpponentReady;
	public Image					imgOpponentCharaIcon;

	public GameObject				deckSelectModule;

	public Button					btnChangePreparation;
	public Button					btnMessageSelect;
	public Button					btnExpel;
	public Button					btnLineLink;
	public Button					btnTwitterLink;

	/// <summary>
	/// Set once the buttons have their listeners.
	/// </summary>
	public bool	flagInit;

	#region - ボタンイベント登録

	// Listeners are added, not replaced: the caller sets them once per room (flagInit).

	public void SettingBtnChangePreparationEvent(Action someBtnEvent) {
		btnChangePreparation.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnMessageSelectEvent(Action someBtnEvent) {
		btnMessageSelect.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnExpelEvent(Action someBtnEvent) {
		btnExpel.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnLineLinkEvent(Action someBtnEvent) {
		btnLineLink.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnTwitterLinkEvent(Action someBtnEvent) {
		btnTwitterLink.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion

	/// <summary>
	/// Shows the room from the player's side; a message_id outside someMessageList shows no message.
	/// </summary>
	public void ViewSetting(NodeDataPRM1280 someRoomData, List<string> someMessageList) {
		PRMLobby myData = someRoomData.lobby.Find(data => data.guid == SingletonMonoBehaviour<UserData>.Instance.UserID);
		PRMLobby opponentData = someRoomData.lobby.Find(data => data.guid != SingletonMonoBehaviour<UserData>.Instance.UserID);

		txtRoomNumber.SetText("ルームID : {0:D6}", someRoomData.room_num);

		txtMyName.SetText(myData == null ? string.Empty : myData.name);
		txtMyMessage.SetText(GetMessage(myData, someMessageList));
		objMyReady.SetActive(myData != null && myData.status == 1);

		txtOpponentName.SetText(opponentData == null ? "対戦相手を待っています" : opponentData.name);
		txtOpponentMessage.SetText(GetMessage(opponentData, someMessageList));
		objOpponentReady.SetActive(opponentData != null && opponentData.status == 1);
		imgOpponentCharaIcon.gameObject.SetActive(opponentData != null);

		// Only the host may expel, and only when a guest is there.
		btnExpel.gameObject.SetActive(myData != null && myData.is_host == 1 && opponentData != null);
	}

	public void PrivateRoomButtonsIntractable(bool someIntractable) {
		btnChangePreparation.interactable = someIntractable;
		btnMessageSelect.interactable = someIntractable;
		btnExpel.interactable = someIntractable;
		btnLineLink.interactable = someIntractable;
		btnTwitterLink.interactable = someIntractable;
	}

	private string GetMessage(PRMLobby someLobbyData, List<string> someMessageList) {
		if (someLobbyData == null || someLobbyData.message_id < 0 || someLobbyData.message_id >= someMessageList.Count) {
			return string.Empty;
		}
		return someMessageList[someLobbyData.message_id];
	}
}
