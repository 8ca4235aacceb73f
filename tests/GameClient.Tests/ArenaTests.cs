extern alias server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using MiniJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using BattleCard = BattleMain.BattleCard;
using BattlePlayer = BattleMain.BattlePlayer;
using Server = server::GameServer;

public class ArenaTests
{
	const string One = "ArcadeVer2CommonUsePopupAtOneButton(Clone)/", Two = "ArcadeVer2CommonUsePopupAtTwoButton(Clone)/";

	/// <summary>A new player with somePoint trophies on the arena's top page, opened from the footer; the stand-in's battle clock sped up.</summary>
	static Server.Player OpenArena(int somePoint = 0)
	{
		Game.NewPlayerToMainPage();
		Server.Player.Find(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)).point = somePoint;
		Assert.True(Engine.RunUntil(() => !UnityEngine.Object.FindObjectOfType<FooterVer2>().flagFooterButtonStop));
		Game.Click("btnArcade");
		Assert.True(Game.WaitFor("ArcadeVer2Top"), HostConsole.Tree());
		((JsonObject)Server.Data.Get("arena", "battle"))["turn_ms"] = 100;
		return Server.Player.Find(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey));
	}

	static BattlePlayer Me() { return Game.Get<BattlePlayer[]>(BattleMain.Instance, "battlePlayers")[0]; }

	/// <summary>Plays the online battle to its end; a finger puts the cheapest card it can pay for into a free lane, when it puts at all.</summary>
	static void PlayBattle(bool somePuts)
	{
		Game.RunUntil(() => BattleMain.Instance != null && Game.Get<bool>(BattleMain.Instance, "isBattleStart"), 60 * 120, "battle start");
		Game.RunUntil(() => {
			if (BattleMain.Instance == null) return true;
			BattleTests.ChooseTarget();
			BattleCard card = Me().handCards.Where(c => c.Cost <= Me().energy_f && c.battleCardObject != null).OrderBy(c => c.Cost).FirstOrDefault();
			int lane = Enumerable.Range(1, 3).FirstOrDefault(l => !Me().fieldCards.Any(c => c.battlePosition == l));
			if (somePuts && card != null && lane > 0 && BattleHandCardUI.PutReserveCardIndex == 0) BattleTests.DragTo(card.battleCardObject, true, lane);
			return false;
		}, 60 * 60 * 10, "battle end");
		Assert.True(Game.WaitFor("ArcadeVer2Result"), HostConsole.Tree());
	}

	[Fact]
	public void FreeAndClassMatchesAreFoundPlayedAndEndWithTheResultAndRewardPages()
	{
		var player = OpenArena();
		Assert.Equal("ファイターデッキ", Game.Text("ArcadeVer2Top/DeckSelectModule/txtDeckName"));

		// free match: cards put through mbt1220 (answered in the socket's input_array), gold for the result
		Game.Click("btnFreeMatch");
		Game.RunUntil(() => BattleMain.Instance != null, 60 * 120, "battle");
		Assert.Equal(player.match.mid, UserData.Instance.MatchingID);
		PlayBattle(true);
		bool won = Game.Find("objWinImage") != null;
		Assert.Equal("フリーマッチ", Game.Text("ArcadeVer2Result/txtTitle"));
		Assert.Equal(won ? "+100" : "+30", Game.Text("ArcadeVer2Result/txtGold"));
		Game.Click("btnDisplay");
		Assert.True(Game.WaitFor("ArcadeVer2ResultReward"));
		Assert.Equal("勝敗報酬", Game.Text("ArcadeVer2ResultReward/scrollContent/ArcadeVer2ResultRewardScrollItem(Clone)/txtRewardType"));
		Assert.Equal(won ? "100" : "30", Game.Text("ArcadeVer2ResultRewardScrollItemChild(Clone)/txtCount"));
		Game.Click("btnDisplay");
		Assert.True(Game.WaitFor("ArcadeVer2Top"));

		// class match, lost (no card put) from 50 points: the trophies go down 20 and the grade with them
		player.point = 50;
		Game.Click("btnClassMatch");
		PlayBattle(false);
		Assert.Equal("ランクマッチ", Game.Text("ArcadeVer2Result/txtTitle"));
		Assert.NotNull(Game.Find("objLoseImage"));
		Assert.Equal(new[] { "-20", "50", "30" }, new[] { "txtTrophy", "txtTrophyResultBefore", "txtTrophyResultAfter" }.Select(t => Game.Text("ArcadeVer2Result/" + t)));
		Assert.Equal("グレード 9 → 10 に降格しました！", Game.Text("ArcadeVer2Result/txtAnnounce"));
		Game.Click("btnDisplay");
		Game.Click("btnDisplay");
		Assert.True(Game.WaitFor("ArcadeVer2Top"));
		Assert.Equal("30pt", Game.Text("ArcadeVer2Top/txtTrophy"));
		// the next-grade hint agrees with the grade the server gives
		Assert.Equal(new[] { "次のGRADEまで\n20pt", "30 / 50" }, new[] { "txtNextTrophyCount", "txtBarCount" }.Select(t => Game.Text("nextGradeInfoModule/" + t)));

		// class match, lost from grade L: the announcement names L
		player.point = 3010;
		Game.Click("btnClassMatch");
		PlayBattle(false);
		Assert.Equal("グレード L → 1 に降格しました！", Game.Text("ArcadeVer2Result/txtAnnounce"));
	}

	[Fact]
	public void OnlineBattleTakesEachInputAndAnswersWithTheEngineActs()
	{
		var player = OpenArena();
		// both jobs with 60 life, so that the battle lasts until the SP is charged
		var rules = (JsonObject)Server.Data.Get("quest", "battle");
		rules["def"] = 60;
		try {
			Game.Click("btnFreeMatch");
			Game.RunUntil(() => BattleMain.Instance != null && Game.Get<bool>(BattleMain.Instance, "isBattleStart"), 60 * 120, "battle start");
		}
		finally { rules["def"] = 20; }
		var match = player.match;
		var main = BattleMain.Instance;
		// a stamp from the panel of the player's own job card (the panel opens once the screen takes input: not while it
		// catches up with the server), cards put, and the SP dropped on a rival unit once it is charged (again a second
		// later while the screen takes no input)
		var stamps = Game.Get<Dictionary<BattlePlayer, BattleStampUI>>(main.BattleUICanvas, "BattleStampUIDic")[Me()];
		bool stamped = false;
		var job = Me().jobCard;
		int tries = 0;
		Game.RunUntil(() => {
			if (BattleMain.Instance == null) return true;
			if (!stamped && stamps.IsOpen) {
				EventSystem.Click(Game.Get<List<GameObject>>(stamps, "battleStampList")[0]);
				stamped = true;
			}
			else if (!stamped && tries % 60 == 0) EventSystem.Click(job.battleCardObject);
			BattleTests.ChooseTarget();
			BattleCard card = Me().handCards.Where(c => c.Cost <= Me().energy_f && c.battleCardObject != null).OrderBy(c => c.Cost).FirstOrDefault();
			int lane = Enumerable.Range(1, 3).FirstOrDefault(l => !Me().fieldCards.Any(c => c.battlePosition == l));
			if (card != null && lane > 0 && BattleHandCardUI.PutReserveCardIndex == 0) BattleTests.DragTo(card.battleCardObject, true, lane);
			BattleCard target = Game.Get<BattlePlayer[]>(main, "battlePlayers")[1].fieldCards.FirstOrDefault(c => c.battleCardObject != null);
			if (tries++ % 60 == 0 && target != null && job.sp >= job.spAttack1.spCost)
				BattleTests.DragTo(Game.Get<BattleSPUI>(job.battleCardObject.GetComponent<BattleJobCardUI>(), "battleSPUI").gameObject, false, target.battlePosition);
			return false;
		}, 60 * 60 * 10, "battle end");
		Func<int, string, List<JsonObject>> acts = (seat, key) => match.acts.Where(a => Server.Data.Int(a, "player") == seat && a.ContainsKey(key)).ToList();
		// the player's stamp, draws from the deck with its puts, and the SP with its skill from the job card
		Assert.Equal(1, Server.Data.Int(acts(1, "stamp").Single()["stamp"], "no"));
		Assert.Contains(acts(1, "put"), a => Server.Data.Int(a["put"], "draw_card") > 0);
		Assert.NotEmpty(acts(1, "sp"));
		Assert.Contains(acts(1, "skill"), a => Server.Data.Int(a["skill"], "use_card") == job.index);
		// the rival's side plays under the same rules: its puts and its SP charged by the energy gained
		Assert.NotEmpty(acts(2, "put"));
		Assert.Contains(acts(2, "t_end"), a => Server.Data.Int(a["t_end"], "sp") > 0);
		// each side's last life, for the replay list: the winner's left, the loser's none
		int win = Server.Data.Int(match.acts.Last()["b_end"], "win");
		Assert.Equal(new[] { true, false }, match.seats.OrderBy(s => s.num != win).Select(s => s.hp > 0));
	}

	/// <summary>A player made on the server alone (no client), hosting a private room; its number.</summary>
	static int HostRoom(string someName)
	{
		lock (Server.Program.StateLock)
		{
			var host = Server.Player.Create(Guid.NewGuid().ToString("N"), someName);
			Server.Room.Create(host);
			return host.room.num;
		}
	}

	static void PressNumber(string someDigits)
	{
		foreach (char digit in someDigits) Game.Click("btnInput" + digit);
	}

	[Fact]
	public void PrivateRoomIsCreatedWithItsNumberEnteredByNumberAndLeft()
	{
		var player = OpenArena();
		// created: the room shows its number; the host leaving dissolves it
		Game.Click("btnPrivateMatch");
		Game.Click("btnRoomCreate");
		Assert.True(Engine.RunUntil(() => player.room != null));
		var room = player.room;
		Assert.True(Engine.RunUntil(() => Game.Text("txtRoomNumber") == "ルームID : " + room.num));
		Game.Click("btnBack");
		Game.Click(Two + "btn2");
		Assert.True(Game.WaitFor("ArcadeVer2Top"));
		Assert.Equal("ルームが解散されました", Game.Text(One + "txtMain"));
		Assert.True(room.dissolved);

		// another player's room entered by its number on the pad: five digits are not taken
		string number = HostRoom("ホスト").ToString();
		Game.Click("btnPrivateMatch");
		Game.Click("btnRoomEntry");
		PressNumber(number.Substring(0, 5));
		Assert.Equal(number.Substring(0, 5), Game.Text("txtRoomID"));
		Game.Click("btnDecision");
		Engine.RunFrames(60);
		Assert.NotNull(Game.Find("ArcadeVer2RoomIDInput"));
		PressNumber(number.Substring(5));
		Game.Click("btnDecision");
		Assert.True(Engine.RunUntil(() => Game.Text("txtOpponentName") == "ホスト"));
		Assert.Equal(2, player.room.members.Count);

		// the guest leaves; the room stays with its host
		room = player.room;
		Game.Click("btnBack");
		Game.Click(Two + "btn2");
		Assert.True(Game.WaitFor("ArcadeVer2Top"));
		Assert.Null(player.room);
		Assert.Single(room.members);
	}

	[Fact]
	public void GradeLTopShowsAndRankingPagesTurnAndFindThePlayer()
	{
		// a grade L player's top page, with the L-points
		OpenArena(3500);
		Assert.Contains("GRADE Ｌ", Game.Text("ArcadeVer2Top/txtGrade"));
		Assert.Equal("500pt", Game.Text("ArcadeVer2Top/txtTrophy"));
		lock (Server.Program.StateLock) for (int i = 0; i < 40; i++) Server.Player.Create(Guid.NewGuid().ToString("N"), "上位" + i).point = 4000 + i;
		int ranked = Server.Player.All.Count() + 3, pages = (ranked - 1) / 30 + 1;
		Game.Click("btnRanking");
		Assert.True(Game.WaitFor("ArcadeVer2Ranking"));
		var ranking = UnityEngine.Object.FindObjectOfType<ArcadeVer2Ranking>();
		Assert.Equal("1 / " + pages, ranking.txtPage.text);
		Assert.False(ranking.btnBeforePage.interactable);
		Func<string> first = () => ranking.scrollContent.GetComponentsInChildren<ArcadeVer2RankingScrollItem>().FirstOrDefault()?.txtRanking.text;
		Assert.True(Engine.RunUntil(() => first() == "1位"));

		Game.Click("btnAfterPage");
		Assert.True(Engine.RunUntil(() => ranking.txtPage.text == "2 / " + pages));
		Assert.True(Engine.RunUntil(() => first() == "31位"));

		// the player's own view opens on the page that holds the player (rows 31 on), marks the player's row and labels its pages from there
		int myPages = (ranked - 30 - 1) / 30 + 1;
		Game.Click("btnMyRanking");
		Assert.True(Engine.RunUntil(() => ranking.txtPage.text == "1 / " + myPages && first() == "31位"
			&& ranking.scrollContent.GetComponentsInChildren<ArcadeVer2RankingScrollItem>().Any(r => r.txtAnnounce.text == "あなた" && r.txtRanking.text == "41位")));
		Assert.Equal("ランキング : 41位", ranking.txtRanking.text);
		Assert.Equal("Ｌトロフィー : 500pt", ranking.txtTrophy.text);
	}

	[Fact]
	public void RewardListsShowEachKind()
	{
		OpenArena();
		Game.Click("btnReward");
		Assert.True(Game.WaitFor("ArcadeVer2Reward"));
		var reward = UnityEngine.Object.FindObjectOfType<ArcadeVer2Reward>();
		Func<string[]> rows = () => reward.scrollContent.GetComponentsInChildren<ArcadeVer2RewardScrollItem>()
			.Select(r => r.txtCondition.text + " " + string.Join(",", r.rewardCase.GetComponentsInChildren<ArcadeVer2RewardScrollItemChild>().Select(c => c.txtCount.text))).ToArray();
		Assert.Equal(new[] { "GRADE ６ ×1000", "GRADE １ ×5" }, rows());
		Assert.False(reward.btnGradeReachingReward.interactable);
		Game.Click("btnRankingReward");
		Assert.Equal(new[] { "1位 ~ 10位 ×10" }, rows());
		Game.Click("btnGradeEvaluationReward");
		Assert.Empty(rows());
	}

	[Fact]
	public void ReplayIsChosenFromTheListWithEachSidesLifeAndTheRivalsProfileAndPlayedBack()
	{
		OpenArena();
		// a quest battle reported as QuestMainController does, kept by the server: its acts (a turn, then the player's win) and its log's last life of each group
		Game.Call(ConnectionCode.qst1210, new Dictionary<string, object> { { "quest_id", 1 }, { "difficulty_id", 0 }, { "deck_id", 1 } });
		Game.Call(ConnectionCode.qst1220, new Dictionary<string, object> { { "win", 1 },
			{ "battle_log", Json.Deserialize("{\"status\":[{\"group\":1,\"def\":12},{\"group\":2,\"def\":0}]}") },
			{ "actarray", Json.Deserialize("[{\"act\":{\"num\":1,\"player\":1,\"t_start\":{\"energy\":2,\"energy_up\":0.5,\"turn\":0}}},{\"act\":{\"num\":2,\"b_end\":{\"win\":1,\"time_up\":0}}}]") } });
		Game.Click("btnReplay");
		Assert.True(Game.WaitFor("btnGotoReplay"));
		Assert.Equal(new[] { "勝利", "12", "0" }, new[] { "txtOther", "txtPlayer1LastLife", "txtPlayer2LastLife" }.Select(Game.Text));
		Game.Click("btnPlayer2Icon");
		Assert.True(Engine.RunUntil(() => Game.Text("ProfileModal(Clone)/txtUserName") == "森の番人"));
		Game.Click("ProfileModal(Clone)/btnClose");
		Game.Click("btnGotoReplay");
		Game.RunUntil(() => BattleMain.Instance != null && Game.Get<bool>(BattleMain.Instance, "isReplay"), 600, "replay");
		var main = BattleMain.Instance;
		// played to the stored end, then back to the arena with the list open again
		Game.RunUntil(() => Game.Find("btnGotoReplay") != null, 60 * 120, "back to the list");
		Assert.Equal(1, Game.Get<int>(main, "winNum"));
		Assert.True(Game.WaitFor("ArcadeVer2Top"));
	}

	[Fact]
	public void RoomNumberPadKeepsSixDigitsAndAnUnknownRoomIsReported()
	{
		var player = OpenArena();
		Game.Click("btnPrivateMatch");
		Game.Click("btnRoomEntry");
		// clear takes back the last digit; a seventh digit is dropped
		PressNumber("12");
		Game.Click("btnClear");
		PressNumber("3456789");
		Assert.Equal("134567", Game.Text("txtRoomID"));
		Game.Click("btnDecision");
		Assert.True(Game.WaitFor("ArcadeVer2Top"));
		Assert.Contains("ルームが見つかりませんでした", Game.Text(One + "txtMain"));
		Assert.Null(player.room);
	}

	[Fact]
	public void MatchingCancelledOrLeftUnansweredGoesBackToTheTop()
	{
		var player = OpenArena();
		// no rival comes while this test waits, however slowly its frames run
		var arenaData = Server.Data.Get("arena", "battle").Parent.AsObject();
		arenaData["polls_before_rival"] = 1000000;
		Game.Click("btnFreeMatch");
		// cancel is taken once the lobby is entered (lby1210 answered)
		var arena = Game.Root<ArenaSceneManager>();
		Assert.True(Engine.RunUntil(() => Game.Get<object>(arena, "flagMatchingCancelEvent").ToString() == "Start" && !Game.Get<bool>(arena, "flagBtnEventRun")));
		Game.Click("btnCancel");
		Assert.True(Game.WaitFor("ArcadeVer2Top"));
		Assert.Equal(0, player.battle_type);

		// a lobby that no longer holds the player (result 11) is left by the client itself, with a notice
		Game.Click("btnClassMatch");
		Assert.True(Engine.RunUntil(() => player.battle_scene == 10));
		lock (Server.Program.StateLock) Server.Lobby.Leave(player);
		Assert.True(Game.WaitFor("ArcadeVer2Top"));
		Assert.True(Engine.RunUntil(() => Game.Text("Message") == "マッチング相手が\n見つかりませんでした"));

		// a cancel that comes after the match is made (result 14) goes on polling, and the battle starts
		Game.Click("Right");
		Game.Click("btnFreeMatch");
		Assert.True(Engine.RunUntil(() => Game.Get<object>(arena, "flagLby1220Event").ToString() == "Run" && Game.Get<object>(arena, "flagMatchingCancelEvent").ToString() == "Start" && !Game.Get<bool>(arena, "flagBtnEventRun")));
		arenaData["polls_before_rival"] = 3;
		lock (Server.Program.StateLock) while (player.match == null) Server.Lobby.Poll(player);
		Game.Click("btnCancel");
		Game.RunUntil(() => BattleMain.Instance != null, 60 * 120, "battle");
	}

	[Fact]
	public void ExpelledGuestLeavesTheRoomAndBothSidesAreTold()
	{
		var player = OpenArena();
		// the player, a guest in another's room, is expelled by its host
		int number = HostRoom("ホスト");
		Game.Click("btnPrivateMatch");
		Game.Click("btnRoomEntry");
		PressNumber(number.ToString());
		Game.Click("btnDecision");
		Assert.True(Engine.RunUntil(() => Game.Text("txtOpponentName") == "ホスト"));
		lock (Server.Program.StateLock) Server.Room.Expel(player.room.members.First(m => m.is_host == 1).player, player.guid);
		Assert.True(Engine.RunUntil(() => Game.Find("ArcadeVer2Top") != null, 1000));
		Assert.Equal("ルームから追い出されました", Game.Text(One + "txtMain"));
		Assert.Null(player.room);

		// the player's own room, joined by a guest; the player expels the guest
		Game.Click(One + "btn1");
		Game.Click("btnPrivateMatch");
		Game.Click("btnRoomCreate");
		Assert.True(Engine.RunUntil(() => player.room != null));
		lock (Server.Program.StateLock) Server.Room.Join(Server.Player.Create(Guid.NewGuid().ToString("N"), "ゲスト"), player.room.num);
		Assert.True(Engine.RunUntil(() => Game.Text("txtOpponentName") == "ゲスト", 1000));
		Game.Click("btnExpel");
		Game.Click(Two + "btn2");
		Assert.True(Engine.RunUntil(() => Game.Text(One + "txtMain") == "ゲストをルームから追い出しました"));
		Assert.Single(player.room.members);
	}
}
