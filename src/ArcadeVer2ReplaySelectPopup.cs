/*
 * Displays the replays from a server response, one row per replay, showing each row's players and
 * outcome. Init wires the close button and the two tab buttons. ViewSetting clears the old rows
 * through DeleteObject and then rebuilds them. viewType switches between two layouts: when true,
 * the result and life texts are blanked, a view count is shown, and the tab button states and
 * images flip. A row click reports the replay's index, and an icon click reports the user code of
 * that side's first player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArcadeVer2ReplaySelectPopup : PopupBase {

	public Text						txtTitle;
	public GameObject				prefabScrollItem;
	public GameObject				scrollContent;

	public Button					btnClose;
	public Button					btnMyself;
	public Image					imgMyself;
	public Button					btnTopPlayer;
	public Image					imgTopPlayer;

	public List<GameObject>			scrollItemList = new List<GameObject>();

	public bool	viewType;

	/// <summary>
	/// Each button's listeners are cleared before adding, so calling Init again swaps the handlers
	/// instead of stacking them.
	/// </summary>
	public void Init(Action someCloseBtnEvent,Action someMyselfBtnEvent,Action someTopPlayerBtnEvent) {
		btnClose.onClick.RemoveAllListeners ();
		btnClose.onClick.AddListener (() => {
			someCloseBtnEvent.Invoke();
		});

		btnMyself.onClick.RemoveAllListeners ();
		btnMyself.onClick.AddListener (() => {
			someMyselfBtnEvent.Invoke();
		});

		btnTopPlayer.onClick.RemoveAllListeners ();
		btnTopPlayer.onClick.AddListener (() => {
			someTopPlayerBtnEvent.Invoke();
		});
	}

	public void DeleteObject () {
		foreach (Transform node in scrollContent.transform)       
		{
			GameObject.Destroy(node.gameObject);            
		}

		scrollItemList.Clear();
		scrollItemList = new List<GameObject>();
	}

	public void ViewSetting(string somePopupTitle,NodeDataREP1110Or1130 someReplayDataList,Action<int>someSelectEvent,Action<string>someProfileEvent) {
		txtTitle.SetText (somePopupTitle);
		// The button for the current view is made non-interactive: with viewType true,
		// btnTopPlayer is disabled and btnMyself stays clickable.
		btnMyself.interactable = viewType ? true : false;
		btnTopPlayer.interactable = viewType ? false : true;
		DeleteObject ();

		// A NoData result returns after the rows are cleared but before the indicator images are
		// updated, so the images keep their earlier state.
		if (someReplayDataList.result == (int)NodeDefine.Result.NoData) {return;}

		int i = 0;

		foreach (RepReplayList replayData in someReplayDataList.replay_list) {
			GameObject scrollObj = GameObject.Instantiate (prefabScrollItem) as GameObject;
			scrollObj.transform.SetParent (scrollContent.transform, false);
			scrollObj.transform.localPosition = new Vector3 (0, 0, 0);
			scrollObj.transform.localScale = new Vector3 (1f, 1f, 1f);
			ArcadeVer2ReplaySelectPopupScrollItem scrollItem = scrollObj.GetComponent<ArcadeVer2ReplaySelectPopupScrollItem> ();
			// group_1 is the group matching home_group, and group_2 is the first other group in
			// group_list. If there are more than two groups, only the first non-home one is shown.
			RepGroupList group_1 = replayData.group_list.Find(data => data.group == replayData.home_group);
			RepGroupList group_2 = replayData.group_list.Find(data => data.group != replayData.home_group);
			// i counts rows in iteration order, so dataNumber equals the replay's index in
			// replay_list.
			scrollItem.dataNumber = i;
			scrollItem.btnGotoReplay.onClick.AddListener (() => {
				someSelectEvent.Invoke(scrollItem.dataNumber);
			});
			scrollItem.userCodeHome = group_1.player_list [0].user_code;
			scrollItem.btnPlayer1Icon.onClick.AddListener (() => {
				someProfileEvent.Invoke(scrollItem.userCodeHome);
			});
			scrollItem.userCodeEnemy = group_2.player_list [0].user_code;
			scrollItem.btnPlayer2Icon.onClick.AddListener (() => {
				someProfileEvent.Invoke(scrollItem.userCodeEnemy);
			});
			// Outside viewType, winner picks the label. A winner of 0 gives the draw text, a
			// winner equal to the home group gives the win text, and anything else gives the loss
			// text. For example, home group 1 with winner 2 shows the loss text.
			scrollItem.txtOther.SetText (viewType ? string.Empty : replayData.winner == 0 ? "引分" : replayData.winner == group_1.group ? "勝利" : "敗北");
			// battle_type 31 and 32 map to their own labels, and any other value falls through to
			// the third label.
			scrollItem.txtBattleMode.SetText(replayData.battle_type == 31 ? "フリー" : replayData.battle_type == 32 ? "ランク" : "プライベート");
			// The home name, icons and the opponent name all use index 0.
			scrollItem.txtPlayer1Name.SetText (group_1.player_list [0].name);
			scrollItem.txtPlayer2Name.SetText (group_2.player_list [0].name);
			// With viewType true an empty format is passed instead of {0}, so last_hp is left out
			// of the text.
			scrollItem.txtPlayer1LastLife.SetText (viewType ? string.Empty : "{0}",group_1.last_hp);
			scrollItem.txtPlayer2LastLife.SetText (viewType ? string.Empty : "{0}",group_2.last_hp);
			scrollItem.txtBattleDate.SetText (replayData.start_date);
			// The view count format is used only when viewType is true, the reverse of the life
			// texts above.
			scrollItem.txtViewCount.SetText (viewType ? "{0} Views" : string.Empty, replayData.view_count);
			scrollObj.SetActive (true);
			scrollItemList.Add (scrollObj);
			i++;
		}

		// The images follow the opposite pattern to the button interactability set at the start of
		// ViewSetting.
		imgMyself.gameObject.SetActive (viewType ? false : true);
		imgTopPlayer.gameObject.SetActive (viewType ? true : false);
	}
}
