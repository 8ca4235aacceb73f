using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using BattleCard = BattleMain.BattleCard;
using BattlePlayer = BattleMain.BattlePlayer;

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

	static BattlePlayer Me() { return GameHost.Get<BattlePlayer[]>(BattleMain.Instance, "battlePlayers")[0]; }

	static BattlePlayer Enemy() { return GameHost.Get<BattlePlayer[]>(BattleMain.Instance, "battlePlayers")[1]; }

	/// <summary>A finger drags the object onto the slot (the field position of a side).</summary>
	static void DragTo(GameObject dragged, bool isThisSide, int position)
	{
		var slot = BattleMain.Instance.BattleFieldCanvas.GetBattlePositionTransform(isThisSide, position);
		var panel = dragged.transform.parent;
		Vector3 delta = slot.localPosition - panel.localPosition + panel.position - dragged.transform.position;
		EventSystem.Drag(dragged, new Vector2(delta.x, delta.y));
	}

	static bool Started() { return BattleMain.Instance != null && GameHost.Get<bool>(BattleMain.Instance, "isBattleStart"); }

	[Fact]
	public void QuestBattleIsPlayedWithPutsAndAnSPAttackToItsEndAndGoesBackToTheQuestScene()
	{
		var controller = BootBattle();
		var userData = UserData.Instance;
		// as QuestMainController.ConnectQst1210 leaves it
		var reply = GameHost.Call("qst1210", ConnectionCode.qst1210, new Dictionary<string, object> { { "quest_id", 1 }, { "difficulty_id", 0 }, { "deck_id", 1 } });
		userData.DataFromQst1210 = Json.Serialize(reply);
		userData.Battletype = BattleMode.VSCPU;
		controller.GotoNextScene(SceneName.BATTLE, true);
		GameHost.RunUntil(Started, 1200, "battle start");

		// a card that costs more than the energy is refused by BattleMain's own check: it goes back to the hand
		BattleCard dear = Me().handCards.OrderBy(c => c.Cost).Last();
		Assert.True(Me().energy_f + 0.4f < dear.Cost);
		GameObject dearObject = dear.battleCardObject;
		DragTo(dearObject, true, 1);
		Engine.RunFrames(30);
		Assert.Contains(dear, Me().handCards);
		Assert.Empty(Me().fieldCards);

		// blocks each enemy unit with a card in its lane; once two cards are down the SP is filled as the tutorial's
		// script does (only energy over the top fills it in play, which a battle this short seldom gives), and the SP
		// attack goes onto an enemy unit
		int puts = 0, sps = 0;
		BattleCard spTarget = null;
		var myJob = Me().jobCard;
		GameHost.RunUntil(() => {
			if (BattleMain.Instance == null) return true;
			BattleCard card = Me().handCards.Where(c => c.Cost <= Me().energy_f && c.battleCardObject != null).OrderBy(c => c.Cost).FirstOrDefault();
			int lane = Enemy().fieldCards.Select(c => c.battlePosition).FirstOrDefault(p => !Me().fieldCards.Any(c => c.battlePosition == p));
			if (card != null && lane > 0 && BattleHandCardUI.PutReserveCardIndex == 0 && GameHost.Get<List<Dictionary<string, object>>>(BattleMain.Instance, "oActList").Count < 8) {
				DragTo(card.battleCardObject, true, lane);
				puts++;
			}
			if (puts >= 2 && myJob.sp < myJob.spAttack1.spCost) BattleInstance.Instance.SetPlayerSP(myJob.spAttack1.spCost);
			BattleCard target = Enemy().fieldCards.FirstOrDefault(c => c.battleCardObject != null);
			if (sps == 0 && target != null && myJob.sp >= myJob.spAttack1.spCost) {
				var spUI = GameHost.Get<BattleSPUI>(myJob.battleCardObject.GetComponent<BattleJobCardUI>(), "battleSPUI");
				DragTo(spUI.gameObject, false, target.battlePosition);
				spTarget = target;
				sps++;
			}
			return false;
		}, 60 * 400, "battle end");
		GameHost.RunUntil(() => GameObject.Find("Quest") != null, 600, "back to quest");

		var inputs = ((List<object>)userData.BattleInputarray).Cast<Dictionary<string, object>>().Select(i => (Dictionary<string, object>)i["input"]).ToList();
		Assert.True(inputs.Count(i => i.ContainsKey("put")) >= 2, "puts: " + inputs.Count(i => i.ContainsKey("put")));
		Assert.Single(inputs, i => i.ContainsKey("sp"));
		var acts = ((List<object>)userData.BattleActarray).Cast<Dictionary<string, object>>().Select(a => (Dictionary<string, object>)a["act"]).ToList();
		// the fighter's SP destroys the unit it was dropped on
		Assert.Contains(acts, a => a.ContainsKey("skill") && (long)a["player"] == 1);
		Assert.Contains(acts, a => a.ContainsKey("trash") && (long)a["trash"] == spTarget.index);
		Assert.InRange(userData.IsClear, 0, 2);
		Assert.Equal((long)(userData.IsClear == 2 ? 2 : userData.IsClear), ((Dictionary<string, object>)userData.BattleLog)["win"]);
	}
}
