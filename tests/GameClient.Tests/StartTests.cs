/*
 * End-to-end tests that drive the game client through its start flows by clicking and typing into
 * objects named by path. They cover new-player creation and a repeat login, refused and successful
 * account take-over, the title menu actions and a deep link, and the LP-full notification on pause
 * and resume. The tests wait on the running engine with Engine.RunUntil. Some edit the server-side
 * player record through GameServer.Player. Two of them collect Debug output by subscribing a list
 * before the steps and unsubscribing afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewPlayerIsCreatedAndReachesTheMainPageThenLogsStraightInAgainPastTheLoginBonus()
	{
		Game.NewPlayerToMainPage("Alice");
		Assert.Equal("Alice", SingletonMonoBehaviour<UserData>.Instance.UserName);
		Assert.Equal("10/10", Game.Text("txtLp"));

		// the first login of the day shows the login bonus on the way; the bundles come from the cache
		GameServer.Player.Find(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)).login = 0;
		var logged = new List<string>();
		Debug.logged += logged.Add;
		Game.Boot(keepPlayer: true);
		Game.Click("TapToStart");
		Game.Click("LoginButton");
		Assert.True(Game.WaitFor("LoginBonus"));
		Assert.True(Engine.RunUntil(() => Game.Text("Header/txtName") == "Alice", 4000));
		// Unsubscribing before the assertion keeps later steps from adding lines to this list.
		Debug.logged -= logged.Add;
		Assert.DoesNotContain(logged, line => line.StartsWith("DL:"));
	}

	[Fact]
	public void AnEmptyNameAndAWrongTakeOverCodeAreRefused()
	{
		Game.Boot();
		Game.Click("TapToStart");
		Game.Click("LoginButton");
		Game.Click("btnTakeOver");
		Game.Type("idInputField", "WRONG");
		Game.Type("passInputField", "pass");
		Game.Click("TakeOverInputModal(Clone)/btnOk");
		Assert.True(Engine.RunUntil(() => Game.Text("Base/Title") == "引き継ぎ失敗"));
		// Dismisses the failure dialog so the take-over modal's Cancel button can be reached.
		Game.Click("Right");

		Game.Click("TakeOverInputModal(Clone)/btnCancel");
		Game.Click("btnNewUser");
		Game.Click("AgreementConfirmModal(Clone)/btnOk");
		// Pressing OK with nothing typed must bring up the empty-name dialog.
		Game.Click("PlayerNameInputModal(Clone)/btnOk");
		Assert.Equal("プレイヤー名未入力", Game.Text("Base/Title"));
	}

	[Fact]
	public void TakeOverMovesTheAccountToThisDevice()
	{
		Game.NewPlayerToMainPage("Carol");
		// usr1230 with a password returns the continue code under node_data; that code and "pw"
		// are what the next login uses.
		var code = (Dictionary<string, object>)Game.Call(ConnectionCode.usr1230, new Dictionary<string, object> { { "password", "pw" } })["node_data"];

		// Booted without keepPlayer: true, so reaching Carol again depends on the take-over.
		Game.Boot();
		Game.Click("TapToStart");
		Game.Click("LoginButton");
		Game.Click("btnTakeOver");
		Game.Type("idInputField", (string)code["continue_code"]);
		Game.Type("passInputField", "pw");
		Game.Click("TakeOverInputModal(Clone)/btnOk");
		Assert.True(Engine.RunUntil(() => Game.Text("Base/Title") == "引き継ぎ成功"));
		Game.Click("Right");
		Game.Click("TapToStart");
		Game.Click("LoginButton");
		// Unlike the repeat login in the first test, this login shows a download prompt that must
		// be confirmed.
		Game.Click("DownloadManager(Clone)/btnOk");
		Assert.True(Engine.RunUntil(() => Game.Text("Header/txtName") == "Carol", 4000));
	}

	[Fact]
	public void TitleMenuClearsTheCacheAndOpensTheNewsAndTheInquiryAndADeepLinkReachesTheReceiver()
	{
		Game.Boot();
		Assert.Equal("called Receiver.TriggerOpenURL", HostConsole.Execute("call Receiver.TriggerOpenURL x"));
		Game.Click("MenuButton");
		Game.Click("NewsButton");
		Assert.Equal(Config.INFO, Game.Text("txtUrl"));
		Game.Click("InquiryButton");
		Game.Click("Right");
		// The inquiry opens its URL only after the confirmation, so the test waits for
		// lastOpenedURL to be set.
		Assert.True(Engine.RunUntil(() => Application.lastOpenedURL != null));
		Assert.StartsWith("https://support.gameservice.example/contact/", Application.lastOpenedURL);
		Game.Click("CacheClearButton");
		// a second tap while the confirmation closes clears once
		Game.Click("Right");
		Game.Click("Right");
		Assert.True(Engine.RunUntil(() => Game.Text("Base/Title") == "キャッシュクリア完了"));
		// The extra frames give a duplicate completion dialog from the double tap time to appear
		// before counting.
		Engine.RunFrames(30);
		Assert.Single(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "キャッシュクリア完了");
	}

	[Fact]
	public void LpFullNoticeIsScheduledWhenThePlayerPausesTheGameAndCancelledOnResume()
	{
		Game.NewPlayerToMainPage();
		var player = GameServer.Player.Find(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey));
		// Leaves the player three points below the 10 shown for a new player, with 180 s of the
		// current 300 s interval already spent.
		player.action_point = 7;
		player.action_point_time = GameServer.Data.Now() - 180;
		Game.Call(ConnectionCode.hom1210, new Dictionary<string, object>());
		var logged = new List<string>();
		Debug.logged += logged.Add;
		HostConsole.Execute("pause");
		// The seconds are the third space-separated token, after "[notification]" and "in".
		string notice = Assert.Single(logged, line => line.StartsWith("[notification] in ") && line.Contains("ＬＰ最大まで回復！"));
		// 120 s to the next point, then two more of 300 s each; less a second or two that may tick meanwhile
		Assert.InRange(int.Parse(notice.Split(' ')[2]), 718, 720);
		HostConsole.Execute("resume");
		Debug.logged -= logged.Add;
		// Resuming must end with every pending notification cancelled.
		Assert.Equal("[notification] all cancelled", logged.Last());
	}
}
