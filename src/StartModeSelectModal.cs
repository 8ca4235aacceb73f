/*
 * Shows a start-mode modal with caller-given title, body and labels for its take-over and new-user
 * buttons, and binds each button to a caller-given action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StartModeSelectModal : MonoBehaviour {

	public Text txtTitle;
	public Text txtMain;
	public Button btnTakeOver;
	public Button btnNewUser;
	
	public void TextSetting (string someTitle,
	                         string someMain,
	                         string someTakeOver,
	                         string someNewUser) {
		
		txtTitle.SetText (someTitle);
		txtMain.SetText (someMain);
		btnTakeOver.GetComponentInChildren<Text>().SetText (someTakeOver);
		btnNewUser.GetComponentInChildren<Text>().SetText (someNewUser);
		
	}
	
	/// <summary>
	/// Each call adds listeners without removing earlier ones, so repeated calls stack actions on a
	/// button.
	/// </summary>
	public void EventSetting(Action someTakeOverAction, Action someNewUserAction) {
		
		btnTakeOver.onClick.AddListener(() => {
			someTakeOverAction.Invoke();
		});
		
		btnNewUser.onClick.AddListener(() => {
			someNewUserAction.Invoke();
		});
		
	}
	
}
