/*
 * Loads the main page. SceneStart sends hom1210 and waits frame by frame until the reply has
 * updated the header, missions and banner. Requests carry sid, guid, qid and lid from UserData;
 * each reply bumps QID_OR before its callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrideTor;
using UnityEngine;

public class MainPage : SceneRoot
{
	private volatile bool m_isLoaded;

	[SerializeField]
	private MissionButton m_missionButton;

	[SerializeField]
	private CanpainBanner m_canpainBanner;

	/// <summary>
	/// The flag is reset before sending, so the loop waits for this request's reply.
	/// </summary>
	public override IEnumerator SceneStart()
	{
		m_isLoaded = false;
		ConnectHOM1210(delegate(NodeDataHOM1210 data)
		{
			DoneHOM1210(data);
		});
		while (!m_isLoaded)
		{
			yield return null;
		}
	}

	public override IEnumerator SceneEnd()
	{
		yield break;
	}

	private void Start()
	{
		SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, SingletonMonoBehaviour<UserData>.Instance.UserName);
		m_missionButton.Init(delegate
		{
		});
	}

	private static void ConnectHOM1210(Action<NodeDataHOM1210> done)
	{
		Dictionary<string, object> nodeParam = new Dictionary<string, object>
		{
			{ "code", ConnectionCode.hom1210.ToString() },
			{
				"sid",
				EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey)
			},
			{ "guid", SingletonMonoBehaviour<UserData>.Instance.UserID },
			{ "qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR },
			{ "lid", SingletonMonoBehaviour<UserData>.Instance.LoginID }
		};
		Dictionary<string, object> requestBody = new Dictionary<string, object> { 
		{
			"node_param",
			nodeParam
		} };
		SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.hom1210, requestBody, delegate(NodeDataHOM1210 Success)
		{
			// The request has already sent the old QID_OR, so the next request carries the new
			// value.
			SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
			done(Success);
		});
	}

	private void DoneHOM1210(NodeDataHOM1210 data)
	{
		SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, SingletonMonoBehaviour<UserData>.Instance.UserName);
		m_missionButton.UpdateMission(data.user_mission_data, data.user_mission_clear_num);
		m_canpainBanner.CreateBanner(data.banner_data);
		// The flag is set last, so SceneStart ends only after the header, missions and banner are
		// filled.
		m_isLoaded = true;
	}

	/// <summary>
	/// Same request and counter pattern as hom1210, plus the mission_id; the reply goes straight to
	/// the caller.
	/// </summary>
	public static void ConnectMSN1210(int missionId, Action<NodeDataMSN1210> done)
	{
		Dictionary<string, object> nodeParam = new Dictionary<string, object>
		{
			{ "code", ConnectionCode.msn1210.ToString() },
			{
				"sid",
				EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey)
			},
			{ "guid", SingletonMonoBehaviour<UserData>.Instance.UserID },
			{ "lid", SingletonMonoBehaviour<UserData>.Instance.LoginID },
			{ "qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR },
			{ "mission_id", missionId }
		};
		Dictionary<string, object> requestBody = new Dictionary<string, object> { 
		{
			"node_param",
			nodeParam
		} };
		SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.msn1210, requestBody, delegate(NodeDataMSN1210 Success)
		{
			SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
			done(Success);
		});
	}

	public void OnClickStoryTestButton()
	{
		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.STORYTEST);
	}
}
