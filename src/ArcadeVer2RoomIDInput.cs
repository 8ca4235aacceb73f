/*
 * Serves as a thin view for the room-number entry screen. Each digit button, the clear button and
 * the decision button forwards its click to an action the caller supplies. The caller keeps the
 * entered digits itself and pushes them back through ViewSetting or ResetText. No digit state
 * lives in this class, so the shown text changes only when one of those two methods is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Room number input page: a number pad, clear and decision buttons, and the digits entered so far.
/// </summary>
public class ArcadeVer2RoomIDInput : MonoBehaviour {

	public Text						txtRoomID;

	public Button					btnInput0;
	public Button					btnInput1;
	public Button					btnInput2;
	public Button					btnInput3;
	public Button					btnInput4;
	public Button					btnInput5;
	public Button					btnInput6;
	public Button					btnInput7;
	public Button					btnInput8;
	public Button					btnInput9;
	public Button					btnClear;
	public Button					btnDecision;

	#region - ボタンイベント登録

	/// <summary>
	/// Each Setting method first removes every listener on its button, so registering again
	/// replaces the handler instead of adding a second call per click. A null action is stored
	/// without complaint and throws NullReferenceException only when the button is pressed.
	/// </summary>
	public void SettingBtnInput0Event(Action someBtnEvent) {
		btnInput0.onClick.RemoveAllListeners();
		btnInput0.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnInput1Event(Action someBtnEvent) {
		btnInput1.onClick.RemoveAllListeners();
		btnInput1.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnInput2Event(Action someBtnEvent) {
		btnInput2.onClick.RemoveAllListeners();
		btnInput2.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnInput3Event(Action someBtnEvent) {
		btnInput3.onClick.RemoveAllListeners();
		btnInput3.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnInput4Event(Action someBtnEvent) {
		btnInput4.onClick.RemoveAllListeners();
		btnInput4.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnInput5Event(Action someBtnEvent) {
		btnInput5.onClick.RemoveAllListeners();
		btnInput5.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnInput6Event(Action someBtnEvent) {
		btnInput6.onClick.RemoveAllListeners();
		btnInput6.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnInput7Event(Action someBtnEvent) {
		btnInput7.onClick.RemoveAllListeners();
		btnInput7.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnInput8Event(Action someBtnEvent) {
		btnInput8.onClick.RemoveAllListeners();
		btnInput8.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnInput9Event(Action someBtnEvent) {
		btnInput9.onClick.RemoveAllListeners();
		btnInput9.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnClearEvent(Action someBtnEvent) {
		btnClear.onClick.RemoveAllListeners();
		btnClear.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnDecisionEvent(Action someBtnEvent) {
		btnDecision.onClick.RemoveAllListeners();
		btnDecision.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion

	/// <summary>
	/// Clears only the shown digits. The caller's digit list is untouched here, so it has to be
	/// emptied separately to keep the text and the list in step.
	/// </summary>
	public void ResetText() {
		txtRoomID.SetText(string.Empty);
	}

	/// <summary>
	/// Shows the digits in the order they were entered.
	/// </summary>
	public void ViewSetting(List<int> someRoomID) {
		// string.Join writes each int with ToString and no separator, so [0, 1, 2] shows as "012"
		// with the leading zero kept. An empty list shows empty text, the same as ResetText.
		txtRoomID.SetText(string.Join(string.Empty, someRoomID));
	}
}
