/*
 * Client-side store of the logged-in player's state, shared through the singleton Instance.
 * Screens read and write its fields directly, with no checks or events. Lists start empty rather
 * than null, and IsClear starts at -1, so no battle result is seen before a battle.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ログイン中のプレイヤーの情報。"UserData" プレハブに付けてシーンに一つだけ置く。
/// </summary>
public class UserData : SingletonMonoBehaviour<UserData>
{
	/// <summary>
	/// バトルの状態 (再接続と結果表示に使う)
	/// </summary>
	public class BattleData
	{
		public BattleType Battletype;
		public bool SetUp;
		public bool Stop;
		public int Win;
	}

	// 端末に保存するセッションIDのキー
	public string PlayerPrefsKey = "sid";

	public NodeHead Nodehead;
	public int QID_OR;
	public string UserID;
	public int LoginID;
	public string UserName;
	public string USER_CODE;
	public int mTodayFirstLogin;
	/// <summary>
	/// TutorialMain replaces this from the qst1220 reply and compares it with TUTORIAL_MAX.
	/// </summary>
	public int TutorialCount;
	public int NowLevel;
	public int NowEXP;
	public int Gold;
	public bool DoEditor;
	// 行動力1回復にかかる秒数
	public int ActionPointRemainTime = 300;

	public List<CardStatus> Usercarddata = new List<CardStatus>();
	/// <summary>
	/// RenamePopup replaces this list, and NowSelectDeckID, with the dec1230 reply.
	/// </summary>
	public List<UserDeckData> Userdeckdata = new List<UserDeckData>();
	public List<UserItemData> Useritemdata = new List<UserItemData>();
	public List<UserChallengeData> Userchallangedata = new List<UserChallengeData>();
	/// <summary>
	/// RankView indexes this by its per-job start plus jobId % 10 - 1, so the order must follow
	/// that layout. For example, a JOB_TYPE value of 2 with jobId 21 reads entry 4 + 1 - 1 = 4.
	/// </summary>
	public List<NowJOBStatus> NowJobStatus = new List<NowJOBStatus>();

	// デッキ
	public int NowSelectDeckID;
	public int SelectedDeckID;
	public JOB_TYPE SelectedJobType;
	public int DeckEditType;

	// クエスト
	public int ClearQuestID;
	public int ClearQuestIDHard;
	public int LastClearQuestID;
	public int LastClearChallengeID;
	public int LastMapPageID;
	public int SelectedSymbolID;
	public bool IsHard;
	public int IsClear = -1;	// バトルの結果 0〜2 (QuestMainController・TutorialMain が読む)、-1 は無し
	public bool FromQuestMode;
	public bool AppearChallengeMode;
	public string StageName;
	public int StoryIndex;
	public string DataFromQst1210;

	// バトル
	public BattleMode Battletype;
	public BattleData Battledata = new BattleData();
	public object BattleLog;
	public object BattleInputarray;
	public object BattleActarray;
	public int MatchingID;
	public int AwakeFromLine;
	public bool flagArenaReconnect;
	public int replayId;
	public ReplayType replayType;
}
