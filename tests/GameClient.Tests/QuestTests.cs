using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class QuestTests
{
	static GameServer.Player Player() { return GameServer.Player.Find(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)); }

	/// <summary>Waits until input is open (no request, no scene change), then taps.</summary>
	static void Tap(string name)
	{
		Assert.True(Game.WaitFor(name), "no " + name);
		Engine.RunUntil(() => EventSystem.current.enabled && !SceneController.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop);
		Game.Click(name);
	}

	/// <summary>How many active objects of that name the screen shows.</summary>
	static int Count(string name) { return HostConsole.Tree().Split('\n').Count(l => l.Trim() == name || l.TrimStart().StartsWith(name + " [")); }

	/// <summary>A new player who has cleared quests up to someCleared opens the quest scene from the footer.</summary>
	static void ToQuest(int someCleared, Action<GameServer.Player> someSetUp = null)
	{
		Game.NewPlayerToMainPage();
		UserData.Instance.ClearQuestID = Player().clear_quest_id = someCleared;
		someSetUp?.Invoke(Player());
		Tap("btnQuest");
		Assert.True(Game.WaitFor("MapGraphic", 4000), "no quest map");
	}

	/// <summary>Waits for the battle and lets it play out on its own (no input: lost, or a draw whose result is closed).</summary>
	static void BattlePlaysOut(string someBackAt)
	{
		Assert.True(Game.WaitFor("BattleMain", 600));
		Assert.True(Engine.RunUntil(() => Game.Find(someBackAt) != null || Game.Find("closeBtn") != null, 60 * 60 * 5, 0), "not back");
		if (Game.Find("closeBtn") != null) Tap("closeBtn");
		Assert.True(Game.WaitFor(someBackAt));
	}

	[Fact]
	public void QuestIsStartedFromTheMapPageEpisodeAndDeckAndALostBattleComesBackToTheEpisodes()
	{
		ToQuest(3);
		// the newest page shows first; the left arrow goes back to page 1
		Assert.NotNull(Game.Find("MapIcon4"));
		Assert.Null(Game.Find("rightBtn"));
		Tap("leftBtn");
		Assert.True(Game.WaitFor("MapIcon2", 300));
		Assert.Null(Game.Find("leftBtn"));
		Tap("MapIcon2/iconBtn");
		Assert.Equal("Normal", Game.Text("Storycheck/DifficulityText"));
		Tap("Episode2");
		Assert.Equal("Normal", Game.Text("Playstyleselect/DifficulityText"));
		Assert.Equal("消費LP:3", Game.Text("UseLP"));
		Tap("btnModeChange");
		Tap("DeckRow0/btnSelect");
		Assert.True(Engine.RunUntil(() => Game.Find("OKButton").GetComponent<Button>().interactable));
		Tap("OKButton");
		BattlePlaysOut("Episode2");
		Assert.Equal(7, Player().action_point);
		Assert.Equal(-1, UserData.Instance.IsClear);
	}

	[Fact]
	public void WonQuestComesBackWithItsResultAndRewardConfirmation()
	{
		ToQuest(1);
		Tap("MapIcon2/iconBtn");
		// as PlayStyleSelect and BattleMain leave a won battle of quest 2
		Game.Call(ConnectionCode.qst1210, new Dictionary<string, object> { { "quest_id", 2 }, { "difficulty_id", 0 }, { "deck_id", 1 } });
		UserData.Instance.IsClear = 1;
		UserData.Instance.BattleLog = new Dictionary<string, object> { { "win", 1 } };
		UserData.Instance.BattleInputarray = UserData.Instance.BattleActarray = new List<object>();
		SceneController.Instance.GotoNextScene(SceneName.QUEST, true);
		Assert.True(Game.WaitFor("closeBtn", 2000), "no reward confirmation");
		Assert.Equal("勝利", Game.Text("resultText"));
		Assert.Equal("獲得ゴールド:100", Game.Text("goldText"));
		// the first clear of quest 2 gives card 5
		Assert.Equal("×1", Game.Text("RewardNum0"));
		Assert.Equal("Card", Game.Find("RewardIcon0").GetComponent<Image>().sprite.name);
		Assert.Equal(2, UserData.Instance.ClearQuestID);
		Tap("closeBtn");
		Assert.True(Game.WaitFor("Episode2"));
		Assert.True(SceneController.Instance.Footer.gameObject.activeSelf);
	}

	[Fact]
	public void ChallengesAreListedReopenedStartedAndReported()
	{
		ToQuest(0);
		Tap("challengeBtn");
		Assert.True(Game.WaitFor("Challenge1"));
		Assert.StartsWith("腕試しの塔\n", Game.Text("Challenge1"));
		// back to the map, and the challenge button lists them again
		Tap("backBtn");
		Tap("challengeBtn");
		Tap("Challenge1");
		Tap("ChallengeQuest101");
		Assert.Equal("勝利条件：塔の一階の番人と戦います。", Game.Text("ClearConditions"));
		Tap("OKButton");
		Assert.True(Game.WaitFor("BattleMain", 600));
		Assert.Equal(21, Player().battle_type);
		// chl1220 reports the battle; the challenge's quests come back
		BattlePlaysOut("ChallengeQuest101");
		Assert.Null(Player().battle);
		Assert.Equal(0, UserData.Instance.LastClearChallengeID);
	}

	[Fact]
	public void SubEpisodesAreListedByGenreOpenedAndReportedRead()
	{
		ToQuest(1);
		Tap("subEpiBtn");
		Assert.True(Game.WaitFor("subEpisodeBtn#2"));
		Assert.Equal("審判の時代", Game.Text("Title#1"));
		Tap("subEpisodeBtn#1");
		Assert.Equal("審判の時代", Game.Text("titleTxt"));
		Assert.Equal("封印されていた楽園の扉が開かれた。\n聖霊と邪霊が蘇った。", Game.Text("bodyTxt"));
		Assert.True(Engine.RunUntil(() => Player().memory_read.Count == 2));
		Assert.Equal(1, Count("NewLogo"));
		Tap("Btn Close");
		Tap("humanBtn");
		Assert.Equal("エブラール", Game.Text("Title"));
		Assert.Equal(1, Count("Title"));
	}

	[Fact]
	public void StoryIsPlayedPageByPageAndItsClearOpensTheNextArea()
	{
		ToQuest(2);
		Tap("MapIcon3/iconBtn");
		Tap("Episode3");
		Assert.True(Game.WaitFor("Text(Clone)#2"));
		var pages = new List<string>();
		var tap = Game.Find("mainBGImage").GetComponent<UIPointerClickObject>();
		while (Game.Find("Quest") == null && pages.Count < 20)
		{
			if (Game.Find("Text(Clone)") != null && !pages.Contains(Game.Text("Text(Clone)"))) pages.Add(Game.Text("Text(Clone)"));
			if (tap != null && tap.clickTime <= 0) EventSystem.Click(tap.gameObject);
			Engine.RunFrames(10);
		}
		Assert.Equal(new[] { "世界は「審判の時代」を迎えた。", "旅を始めよう。" }, pages);
		Assert.Equal(3, Player().clear_quest_id);
		// page 2 is new: its effect asks to move there
		Assert.True(Game.WaitFor("Right", 600));
		Assert.Equal("新エリアが解放されました", Game.Text("Title"));
		Tap("Right");
		Assert.True(Game.WaitFor("MapIcon4", 300));
	}

	[Fact]
	public void TooFewLpShowsTheLpAlertAndGemsRefillIt()
	{
		ToQuest(1, p => { p.action_point = 1; p.crystal_free = 0; });
		Tap("MapIcon2/iconBtn");
		Tap("Episode2");
		Tap("OKButton");
		Assert.Equal("行動値不足", Game.Text("NoLpAlertPopUp(Clone)/titleTxt"));
		Tap("okBtn");
		Assert.Equal("ジェムが足りません", Game.Text("Title"));
		Tap("Right");
		// with a gem (the quest scene opened again brings it), the alert refills LP and the quest starts
		Player().crystal_free = 1;
		Tap("btnMain");
		Tap("btnQuest");
		Tap("MapIcon2/iconBtn");
		Tap("Episode2");
		Tap("OKButton");
		Tap("okBtn");
		Assert.True(Game.WaitFor("Right"));
		Assert.Equal("LPが全回復しました", Game.Text("Message"));
		Assert.Equal(0, Player().crystal_free);
		Tap("Right");
		Tap("OKButton");
		Assert.True(Game.WaitFor("BattleMain", 600));
	}

	[Fact]
	public void MissionsAreListedAndAnAchievedOneIsClaimed()
	{
		Game.NewPlayerToMainPage();
		Tap("MissionButton");
		Assert.True(Game.WaitFor("Mission4"));
		Assert.StartsWith("ログインする", Game.Text("Mission1"));
		Assert.False(Game.Find("Mission2").GetComponentInChildren<Button>().interactable);
		int gold = Player().gold;
		Tap("Mission1");
		Assert.True(Engine.RunUntil(() => Player().gold == gold + 100 && Game.Text("Header/txtGold") == (gold + 100).ToString()), "the header kept the old gold");
	}
}
