using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static SceneController BootBattle()
	{
		var controller = GameHost.Boot(new Dictionary<string, GameObject> {
			{ "BattleScene", BattleScene.Create() },
			{ "TutorialScene", GameHost.Scene("Tutorial", typeof(TutorialMain)) },
			{ "QuestScene", GameHost.Scene("Quest", null) },
			{ "MainPageScene", GameHost.Scene("MainPage", null) },
			{ "ArcadeScene", GameHost.Scene("Arcade", null) },
		});
		GameHost.LogIn();
		return controller;
	}

	[Fact]
	public void QuestBattleIsPlayedToItsEndAndGoesBackToTheQuestScene()
	{
		var controller = BootBattle();
		var userData = UserData.Instance;
		// as QuestMainController.ConnectQst1210 leaves it
		var reply = GameHost.Call("qst1210", ConnectionCode.qst1210, new Dictionary<string, object> { { "quest_id", 1 }, { "difficulty_id", 0 }, { "deck_id", 1 } });
		userData.DataFromQst1210 = Json.Serialize(reply);
		userData.Battletype = BattleMode.VSCPU;
		controller.GotoNextScene(SceneName.BATTLE, true);
		GameHost.RunUntil(() => BattleMain.Instance != null && GameHost.Root<BattleMain>() != null, 600, "battle scene");
		GameHost.RunUntil(() => GameObject.Find("Quest") != null, 60 * 60 * 5, "back to quest");
		Assert.InRange(userData.IsClear, 0, 2);
	}
}
