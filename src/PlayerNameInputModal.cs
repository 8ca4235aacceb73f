/*
 * Shows a player-name entry modal with caller-given title, body and button labels, runs
 * caller-given actions on cancel and OK, and strips surrogate characters from the name field on
 * every edit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerNameInputModal : MonoBehaviour {

	public Text txtTitle;
	public Text txtMain;
	public InputField nameInputField;
	public Button btnCancel;
	public Button btnOk;

	void Start () {
		// プレイヤー名入力欄の入力時に、異常な文字列を除去するdelegate追加
		nameInputField.onValueChanged.AddListener( delegate(string text) {
		    nameInputField.text = text.StripSurrogate();
		});
	}
	
	public void TextSetting (string someTitle,
	                         string someMain,
	                         string someCancel,
	                         string someOk) {
		
		txtTitle.SetText (someTitle);
		txtMain.SetText (someMain);
		btnCancel.GetComponentInChildren<Text>().SetText (someCancel);
		btnOk.GetComponentInChildren<Text>().SetText (someOk);
		
	}
	
	/// <summary>
	/// Listeners are added, never replaced, so a second call makes each click run both actions.
	/// </summary>
	public void EventSetting(Action someCancelAction, Action someOkAction) {
		
		btnCancel.onClick.AddListener(() => {
			someCancelAction.Invoke();
		});
		
		btnOk.onClick.AddListener(() => {
			someOkAction.Invoke();
		});
		
	}
	
}
