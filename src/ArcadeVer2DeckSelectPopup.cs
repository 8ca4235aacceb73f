/*
 * Fills a scroll list with the user's decks and reports the picked deck through a callback. The
 * decks are split into two groups by deck ID, and viewDeckType keeps the chosen group between
 * calls. The three Setting methods attach caller actions to the close button and the two group
 * buttons. ViewSetting destroys the previous rows, builds one row per matching deck from a prefab,
 * and shows the indicator image for the group being shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArcadeVer2DeckSelectPopup : PopupBase {

	public Text						txtTitle;

	public GameObject				prefabScrollItem;
	public GameObject				scrollContent;
	public Button					btnClose;
	public Button					btnStructureDeck;
	public Image					imgStructure;
	public Button					btnBasicDeck;
	public Image					imgBasic;

	public List<GameObject>			scrollItemList = new List<GameObject>();

	public bool	viewDeckType;

	#region - ボタンイベント登録

	/// <summary>
	/// RemoveAllListeners runs first, so each call replaces the handler: calling twice with
	/// different actions leaves only the second.
	/// </summary>
	public void SettingBtnCloseEvent(Action someBtnEvent) {
		btnClose.onClick.RemoveAllListeners();
		btnClose.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnStructureDeckEvent(Action someBtnEvent) {
		btnStructureDeck.onClick.RemoveAllListeners();
		btnStructureDeck.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	public void SettingBtnBasicDeckEvent(Action someBtnEvent) {
		btnBasicDeck.onClick.RemoveAllListeners();
		btnBasicDeck.onClick.AddListener(() => {
			someBtnEvent.Invoke();
		});
	}

	#endregion

	public void ViewSetting (string someTitle, bool someInit,Action<UserDeckData>someSelectDeck) {
		txtTitle.SetText(someTitle);
		foreach (Transform node in scrollContent.transform)       
		{
			GameObject.Destroy(node.gameObject);            
		}

		scrollItemList.Clear();
		scrollItemList = new List<GameObject>();

		int count = 0;

		List<UserDeckData>deckList = new List<UserDeckData> ();

		// The group is recomputed from the selected deck ID only on init. An ID of 200 or more
		// gives true, so 205 sets true and 150 sets false. Otherwise the existing viewDeckType
		// value is kept.
		if (someInit) {
			viewDeckType = SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID >= 200 ? true : false;
		}

		// When true, only decks with deck_id 200 or above whose NowCardNumber() returns exactly 10
		// are listed. When false, every deck below 200 is listed, with no card count check.
		deckList = viewDeckType ? SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll(data => data.deck_id >= 200 && data.NowCardNumber() == 10) : SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll(data => data.deck_id < 200);

		foreach (UserDeckData data in deckList) {
			GameObject scrollObj = GameObject.Instantiate (prefabScrollItem) as GameObject;
			scrollObj.transform.SetParent (scrollContent.transform, false);
			scrollObj.transform.localPosition = new Vector3 (0, 0, 0);
			scrollObj.transform.localScale = new Vector3 (1f, 1f, 1f);
			ArcadeVer2DeckSelectPopupScrollItem scrollItem = scrollObj.GetComponent<ArcadeVer2DeckSelectPopupScrollItem> ();
			scrollItem.userDeckData = data;
			scrollItem.txtDeckName.SetText (scrollItem.userDeckData.deck_name);

			// scrollItem is declared inside the loop, so each listener captures its own row and
			// reports that row's deck.
			scrollItem.btnDeckSelect.onClick.AddListener (() => {
				someSelectDeck.Invoke(scrollItem.userDeckData);
			});

			scrollObj.SetActive (true);
			scrollItemList.Add (scrollObj);
			count++;
		}

		// Exactly one of the two images is shown, matching the group just listed.
		imgStructure.gameObject.SetActive (viewDeckType ? true : false);
		imgBasic.gameObject.SetActive (viewDeckType ? false : true);
	}	
}
