/*
 * Shows a titled list of messages, one row per string, and reports which row was clicked by its
 * position. ViewSetting destroys earlier rows before building new ones. The close button's handler
 * is set separately and is replaced on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArcadeVer2MessagePopup : PopupBase {

	public Text						txtTitle;

	public GameObject				prefabScrollItem;
	public GameObject				scrollContent;
	public Button					btnClose;

	#region - ボタンイベント登録

	public void SettingBtnCloseEvent(Action someBtnEvent) {
		btnClose.onClick.RemoveAllListeners();
		btnClose.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion

	public void ViewSetting (string someTitle, List<string>someMessageList,Action<int>someSelectMessage) {
		txtTitle.SetText(someTitle);
		foreach (Transform node in scrollContent.transform)       
		{
			GameObject.Destroy(node.gameObject);            
		}

		for(int i=0;i < someMessageList.Count;i++) {
			GameObject scrollObj = GameObject.Instantiate (prefabScrollItem) as GameObject;
			scrollObj.transform.SetParent (scrollContent.transform, false);
			scrollObj.transform.localPosition = new Vector3 (0, 0, 0);
			scrollObj.transform.localScale = new Vector3 (1f, 1f, 1f);
			ArcadeVer2MessagePopupScrollItem scrollItem = scrollObj.GetComponent<ArcadeVer2MessagePopupScrollItem> ();
			// The listener reads this index at click time, so the callback receives the row's
			// position in someMessageList, e.g. 0 for the first string.
			scrollItem.serialNumber = i;
			scrollItem.txtMessage.SetText (someMessageList[i]);
			// Strings longer than 10 characters get font size 22, while a string of exactly 10
			// keeps the prefab's size.
			if( someMessageList[i].Length > 10 ) {
				scrollItem.txtMessage.fontSize = 22;
			}
			scrollItem.btnMessage.onClick.AddListener (() => {
				someSelectMessage.Invoke(scrollItem.serialNumber);
			});
			scrollObj.SetActive (true);
		}
	}
}
