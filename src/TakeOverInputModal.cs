/*
 * Modal for entering a takeover code and password. TextSetting fills the title, the message and
 * both button labels, and EventSetting adds the cancel and OK callbacks. The modal itself never
 * reads its input fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 引き継ぎコードとパスワードの入力モーダル
/// </summary>
public class TakeOverInputModal : MonoBehaviour {

	public Text txtTitle;
	public Text txtMain;
	public InputField idInputField;
	public InputField passInputField;
	public Button btnCancel;
	public Button btnOk;

	public void TextSetting (string someTitle,
	                         string someMain,
	                         string someCancel,
	                         string someOk) {

		txtTitle.SetText (someTitle);
		txtMain.SetText (someMain);
		// Each button's label is the first Text found under that button.
		btnCancel.GetComponentInChildren<Text>().SetText (someCancel);
		btnOk.GetComponentInChildren<Text>().SetText (someOk);
	}

	public void EventSetting(Action someCancelAction, Action someOkAction) {

		// Listeners are added, not replaced, so calling EventSetting again makes each click run
		// every callback given.
		btnCancel.onClick.AddListener(() => {
			someCancelAction.Invoke();
		});

		btnOk.onClick.AddListener(() => {
			someOkAction.Invoke();
		});
	}
}
