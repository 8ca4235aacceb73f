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
		var controller = Game.Boot();
		Game.LogIn();
		return controller;
	}

	static BattlePlayer Me() { return Game.Get<BattlePlayer[]>(BattleMain.Instance, "battlePlayers")[0]; }

	static BattlePlayer Enemy() { return Game.Get<BattlePlayer[]>(BattleMain.Instance, "battlePlayers")[1]; }

	/// <summary>A finger drags the object onto the slot (the field position of a side).</summary>
	internal static void DragTo(GameObject dragged, bool isThisSide, int position)
	{
		var slot = BattleMain.Instance.BattleFieldCanvas.GetBattlePositionTransform(isThisSide, position);
		var panel = dragged.transform.parent;
		Vector3 delta = slot.localPosition - panel.localPosition + panel.position - dragged.transform.position;
		EventSystem.Drag(dragged, new Vector2(delta.x, delta.y));
	}

	/// <summary>While a put waits for its skill's target, a finger taps the first one offered.</summary>
	internal static void ChooseTarget()
	{
		if (Game.Get<BattleFieldCanvas.SELECT_MODE>(BattleMain.Instance, "selectMode") == BattleFieldCanvas.SELECT_MODE.PUT_SKILL)
			EventSystem.Click(Game.Get<List<BattleCard>>(BattleMain.Instance.BattleFieldCanvas, "selectTargets")[0].battleCardObject);
	}

	/// <summary>A quest battle started as QuestMainController.ConnectQst1210 leaves it.</summary>
	static void StartQuestBattle(SceneController controller)
	{
		var reply = Game.Call(ConnectionCode.qst1210, new Dictionary<string, object> { { "quest_id", 1 }, { "difficulty_id", 0 }, { "deck_id", 1 } });
		UserData.Instance.DataFromQst1210 = Json.Serialize(reply);
		UserData.Instance.Battletype = BattleMode.VSCPU;
		controller.GotoNextScene(SceneName.BATTLE, true);
	}

	static bool Started() { return BattleMain.Instance != null && Game.Get<bool>(BattleMain.Instance, "isBattleStart"); }

	[Fact]
	public void QuestBattleIsPlayedWithPutsAndAnSPAttackToItsEndAndGoesBackToTheQuestScene()
	{
		var controller = BootBattle();
		var userData = UserData.Instance;
		StartQuestBattle(controller);
		Game.RunUntil(Started, 1200, "battle start");

		// a card that costs more than the energy is refused by BattleMain's own check: it goes back to the hand
		BattleCard dear = Me().handCards.OrderBy(c => c.Cost).Last();
		Assert.True(Me().energy_f + 0.4f < dear.Cost);
		DragTo(dear.battleCardObject, true, 1);
		Engine.RunFrames(30);
		Assert.Contains(dear, Me().handCards);
		Assert.Empty(Me().fieldCards);

		// blocks each enemy unit with a card in its lane; once the SP is filled by the energy gained, the SP attack goes
		// onto an enemy unit
		int puts = 0, sps = 0;
		BattleCard spTarget = null;
		var myJob = Me().jobCard;
		Game.RunUntil(() => {
			if (BattleMain.Instance == null) return true;
			ChooseTarget();
			BattleCard card = Me().handCards.Where(c => c.Cost <= Me().energy_f && c.battleCardObject != null).OrderBy(c => c.Cost).FirstOrDefault();
			int lane = Enemy().fieldCards.Select(c => c.battlePosition).FirstOrDefault(p => !Me().fieldCards.Any(c => c.battlePosition == p));
			if (card != null && lane > 0 && BattleHandCardUI.PutReserveCardIndex == 0 && Game.Get<List<Dictionary<string, object>>>(BattleMain.Instance, "oActList").Count < 8) {
				DragTo(card.battleCardObject, true, lane);
				puts++;
			}
			BattleCard target = Enemy().fieldCards.FirstOrDefault(c => c.battleCardObject != null);
			if (sps == 0 && target != null && myJob.sp >= myJob.spAttack1.spCost) {
				var spUI = Game.Get<BattleSPUI>(myJob.battleCardObject.GetComponent<BattleJobCardUI>(), "battleSPUI");
				DragTo(spUI.gameObject, false, target.battlePosition);
				spTarget = target;
				sps++;
			}
			return false;
		}, 60 * 400, "battle end");
		Game.RunUntil(() => GameObject.Find("Quest") != null, 600, "back to quest");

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

	/// <summary>
	/// One frame of a player's hand in a tutorial: taps the script's text away, does what the script waits for (the
	/// card put where it says, the SP attack), and otherwise puts the cheapest affordable card into a free lane.
	/// </summary>
	static void PlayTutorialFrame()
	{
		var main = BattleMain.Instance;
		if (main == null || !Started() || BattleHandCardUI.PutReserveCardIndex != 0) return;
		var text = Game.Get<GameObject>(main.BattleUICanvas, "uiTextObject");
		if (text != null) {
			if (text.GetComponent<UIPointerClickObject>().clickTime <= 0) EventSystem.Click(text);
			return;
		}
		var script = Game.Get<BattleObserver>(main, "battleScript");
		int eventPut = Game.Get<int>(script, "putIndex"), eventSP = Game.Get<int>(script, "spId");
		var job = Me().jobCard;
		if (eventSP > 0) {
			BattleCard target = Enemy().fieldCards.FirstOrDefault(c => c.battleCardObject != null);
			if (target != null && job.sp >= job.spAttack1.spCost)
				DragTo(Game.Get<BattleSPUI>(job.battleCardObject.GetComponent<BattleJobCardUI>(), "battleSPUI").gameObject, false, target.battlePosition);
			return;
		}
		BattleCard card = eventPut > 0 ? Me().handCards.FirstOrDefault(c => c.index == eventPut)
			: Me().handCards.Where(c => c.Cost <= Me().energy_f && c.battleCardObject != null).OrderBy(c => c.Cost).FirstOrDefault();
		int lane = eventPut > 0 ? script.getEventPutPosition() : Enumerable.Range(1, 3).FirstOrDefault(l => !Me().fieldCards.Any(c => c.battlePosition == l));
		if (card != null && card.Cost <= Me().energy_f + 0.4f && lane > 0 && Game.Get<List<Dictionary<string, object>>>(main, "oActList").Count < 8)
			DragTo(card.battleCardObject, true, lane);
	}

	[Fact]
	public void NewPlayerPlaysTheFourTutorialBattlesThenGoesToTheMainPage()
	{
		var controller = BootBattle();
		Assert.Equal(0, UserData.Instance.TutorialCount);
		// as LoginSystem.NextScene sends a player whose tutorial count is under 4
		controller.GotoNextScene(SceneName.TUTORIAL, true);
		var scripts = new List<string>();
		var counts = new List<int>();
		Game.RunUntil(() => {
			if (BattleMain.Instance != null && Game.Get<BattleObserver>(BattleMain.Instance, "battleScript")?.isObserve == true && !scripts.Contains("n" + UserData.Instance.TutorialCount))
				scripts.Add("n" + UserData.Instance.TutorialCount);
			if (counts.LastOrDefault() != UserData.Instance.TutorialCount) counts.Add(UserData.Instance.TutorialCount);
			PlayTutorialFrame();
			return GameObject.Find("MainPage") != null;
		}, 60 * 60 * 20, "main page");

		// each tutorial counted once won, on the server too; the first two led by their scripts
		Assert.Equal(new List<int> { 0, 1, 2, 3, 4 }, counts.Prepend(0).Distinct().ToList());
		Assert.Equal(new List<string> { "n0", "n1" }, scripts);
		var login = (Dictionary<string, object>)Game.Call(ConnectionCode.usr1110, new Dictionary<string, object>())["node_data"];
		Assert.Equal(4L, login["tutorial_count"]);
	}

	[Fact]
	public void ReplayPlaysTheStoredActsWithItsSpeedAndStopControls()
	{
		var controller = BootBattle();
		var userData = UserData.Instance;
		// a quest battle played to its end, and reported as QuestMainController.ConnectQst1220 does: the server keeps it
		StartQuestBattle(controller);
		Game.RunUntil(() => GameObject.Find("Quest") != null, 60 * 400, "quest battle");
		var played = ((List<object>)userData.BattleActarray).Cast<Dictionary<string, object>>().Select(a => (Dictionary<string, object>)a["act"]).ToList();
		Game.Call(ConnectionCode.qst1220, new Dictionary<string, object> {
			{ "win", userData.IsClear }, { "battle_log", userData.BattleLog }, { "inputarray", userData.BattleInputarray }, { "actarray", userData.BattleActarray } });
		var list = (List<object>)((Dictionary<string, object>)Game.Call(ConnectionCode.rep1110, new Dictionary<string, object>())["node_data"])["replay_list"];

		// as the arena's replay list leaves it
		userData.replayId = System.Convert.ToInt32(((Dictionary<string, object>)list[0])["replay_id"]);
		userData.replayType = ReplayType.Myself;
		userData.Battletype = BattleMode.REPLAY;
		controller.GotoNextScene(SceneName.BATTLE, true);
		// rep1120's act list, as the replay is set up with it
		Game.RunUntil(() => BattleMain.Instance != null && Game.Get<List<Dictionary<string, object>>>(BattleMain.Instance, "replayActList") != null, 600, "replay set-up");
		var replayed = Game.Get<List<Dictionary<string, object>>>(BattleMain.Instance, "replayActList").ToList();
		Assert.Equal(played.Select(a => (long)a["num"]), replayed.Select(a => (long)a["num"]));
		Game.RunUntil(Started, 1200, "replay start");
		var canvas = BattleMain.Instance.BattleUICanvas;
		var stop = Game.Get<GameObject>(canvas, "replayStopObject");
		var speed = Game.Get<GameObject>(canvas, "replaySpeedObject");
		Assert.True(stop.activeSelf && speed.activeSelf);

		// no input is taken in a replay
		Assert.False(BattleMain.Instance.IActionPutStartEnabled(Me().handCards[0]));

		// stop: no act is played while stopped; play again
		Engine.RunFrames(120);
		EventSystem.Click(stop);
		int left = Game.Get<List<Dictionary<string, object>>>(BattleMain.Instance, "replayActList").Count;
		Engine.RunFrames(300);
		Assert.Equal(left, Game.Get<List<Dictionary<string, object>>>(BattleMain.Instance, "replayActList").Count);
		Assert.True(BattleWait.isPause);
		EventSystem.Click(stop);
		Assert.False(BattleWait.isPause);

		// speed: 2x, then 3x
		EventSystem.Click(speed);
		Assert.Equal(2f, Game.Get<float>(BattleMain.Instance, "replaySpeed"));
		EventSystem.Click(speed);
		Engine.RunFrames(2);
		Assert.Equal(3f, BattleWait.timeScale);

		// the replay plays the stored acts to the same end, then goes to the arena
		var main = BattleMain.Instance;
		Game.RunUntil(() => GameObject.Find("Arcade") != null, 60 * 400, "replay end");
		Assert.Equal(userData.IsClear, Game.Get<int>(main, "winNum"));
	}
}
