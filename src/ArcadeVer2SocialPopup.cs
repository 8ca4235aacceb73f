/*
 * Popup with a title, body text and four buttons for sharing or cancelling. Each Setting method
 * clears its button's runtime listeners and attaches one caller action. Because the old listeners
 * are cleared, the latest call for a button decides what a click does.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArcadeVer2SocialPopup : PopupBase {

	public Text						txtTitle;
	public Text 					txtMain;
	public Button					btnTwitter;
	public Button					btnLine;
	public Button					btnFacebook;
	public Button					btnCancel;

	#region - ボタンイベント登録

	/// <summary>
	/// Wrapping the action in a lambda means the Action itself is invoked on click.
	/// </summary>
	public void SettingBtnTwitterEvent(Action someBtnEvent) {
		btnTwitter.onClick.RemoveAllListeners();
		btnTwitter.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnLineEvent(Action someBtnEvent) {
		btnLine.onClick.RemoveAllListeners();
		btnLine.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnFacebookEvent(Action someBtnEvent) {
		btnFacebook.onClick.RemoveAllListeners();
		btnFacebook.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnCancelEvent(Action someBtnEvent) {
		btnCancel.onClick.RemoveAllListeners();
		btnCancel.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion
}
