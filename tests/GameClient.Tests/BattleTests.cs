using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using Xunit;

public class BattleTests
{
	[Fact]
	public void QuestBattleIsPlayedToItsEndAndGoesBackToTheQuestScene()
	{
		Game.NewPlayerToMainPage();
		var userData = UserData.Instance;
		// as QuestMainController.ConnectQst1210 leaves it
		var reply = Game.Call(ConnectionCode.qst1210, new Dictionary<string, object> { { "quest_id", 1 }, { "difficulty_id", 0 }, { "deck_id", 1 } });
		userData.DataFromQst1210 = Json.Serialize(reply);
		userData.Battletype = BattleMode.VSCPU;
		SceneController.Instance.GotoNextScene(SceneName.BATTLE, true);
		Assert.True(Game.WaitFor("BattleMain", 600));
		Assert.True(Engine.RunUntil(() => GameObject.Find("Quest") != null, 60 * 60 * 5, 0), "not back to the quest scene");
		Assert.InRange(userData.IsClear, 0, 2);
	}
}
