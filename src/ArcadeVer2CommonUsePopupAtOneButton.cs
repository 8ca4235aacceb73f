/*
 * Fills in a popup with one button. ViewSetting writes the title, the message and the button
 * label. SettingBtn1Event clears the button's listeners before adding the given action, so only
 * the latest action runs on click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Report popup with a title, a message and one button.
/// </summary>
public class ArcadeVer2CommonUsePopupAtOneButton : PopupBase {

	public Text						txtTitle;
	public Text						txtMain;
	public Button					btn1;
	public Text						txtBtn1;

	#region - ボタンイベント登録

	public void SettingBtn1Event(Action someBtnEvent) {
		btn1.onClick.RemoveAllListeners();
		btn1.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion

	public void ViewSetting(string someTitle, string someMain, string someBtn1) {
		txtTitle.SetText(someTitle);
		txtMain.SetText(someMain);
		txtBtn1.SetText(someBtn1);
	}
}
