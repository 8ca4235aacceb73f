/*
 * Fills in a two-button popup and wires both buttons. ViewSetting writes the title, the message
 * and both labels. Each SettingBtnNEvent clears that button's listeners before adding the new
 * action. Calling it again swaps the handler rather than stacking a second one, so a click runs
 * only the most recent action for that button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation popup with a title, a message and two buttons.
/// </summary>
public class ArcadeVer2CommonUsePopupAtTwoButton : PopupBase {

	public Text						txtTitle;
	public Text						txtMain;
	public Button					btn1;
	public Text						txtBtn1;
	public Button					btn2;
	public Text						txtBtn2;

	#region - ボタンイベント登録

	public void SettingBtn1Event(Action someBtnEvent) {
		btn1.onClick.RemoveAllListeners();
		btn1.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtn2Event(Action someBtnEvent) {
		btn2.onClick.RemoveAllListeners();
		btn2.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion

	public void ViewSetting(string someTitle, string someMain, string someBtn1, string someBtn2) {
		txtTitle.SetText(someTitle);
		txtMain.SetText(someMain);
		txtBtn1.SetText(someBtn1);
		txtBtn2.SetText(someBtn2);
	}
}
