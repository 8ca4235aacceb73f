/*
 * Lists the user's missions, one row per mission, and lets a row claim its reward once the mission
 * is achieved and unclaimed. After a claim, the mission button and header are refreshed and the
 * row redraws itself. The close callback runs when this window is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ミッション一覧。達成したミッションの報酬を受け取る (msn1210)
/// </summary>
public class MissionWindow : MonoBehaviour
{
	[SerializeField] private GameObject missionListContent;
	[SerializeField] private GameObject missionItemPrefab;

	private MissionButton missionButton;
	private Action onClose;

	public void Initialize(MissionButton missionButton, Action onCloseMissionWindow)
	{
		this.missionButton = missionButton;
		onClose = onCloseMissionWindow;
		foreach (UserMissionData mission in missionButton.MissionData) {
			GameObject item = Instantiate(missionItemPrefab, missionListContent.transform, false);
			item.name = "Mission" + mission.mission_id;
			SetItem(item, mission);
		}
	}

	private void SetItem(GameObject item, UserMissionData mission)
	{
		item.GetComponentInChildren<Text>().SetText("{0}\n{1} ({2}/{3})", mission.name, mission.sum, mission.num, mission.bias);
		Button button = item.GetComponentInChildren<Button>();
		// 達成済みで未受け取りのものだけ受け取れる
		button.interactable = mission.achieved == 1 && mission.reward_status == 0;
		// SetItem runs again after a claim, so old listeners are removed first to avoid sending
		// two requests.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => {
			// Disabled at once so repeated taps cannot send a second request while one is in
			// flight.
			button.interactable = false;
			MainPage.ConnectMSN1210(mission.mission_id, data => {
				missionButton.UpdateMission(data.user_mission_data, data.user_mission_clear_num);
				SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
				// Marking the mission locally before redrawing leaves the button disabled.
				mission.reward_status = 1;
				SetItem(item, mission);
			});
		});
	}

	void OnDestroy()
	{
		// Runs however the window is destroyed, as long as a callback was given.
		if (onClose != null) {
			onClose();
		}
	}
}
