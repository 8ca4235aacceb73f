/*
 * Runs a card battle scene by replaying a queue of act dictionaries as animations while feeding
 * the player's taps back out as input dictionaries. SetUp builds the players and cards from a
 * node_data dictionary, starts one act source (replay feeder, local BattleInstance or socket
 * handlers) and then starts ActManagerRun. Acts enter the static oActList through ActManagerAdd.
 * On each pass CheckActList sorts the queue and requests missing numbers, GetNextAct chooses an
 * act that may start now, and a per-act coroutine animates it and then removes it from both static
 * lists. Canvas callbacks reach the IAction* methods, which check selectMode and the replay and
 * skip flags before sending input through ActManagerInput. Each sent input's cancel callback is
 * later resolved against input results from the server. The run loop, RefreshActive, the nested
 * ActCard and GetSelectSkillTargets all read battlePlayers and the static _instance, so Start and
 * SetUp must run before any of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UniRx;
using UniRx.Triggers;
using System;

/// <summary>
/// The canvases receive this object in their Initialize calls during SetUp and call back into the
/// IAction* methods below through the card, hand-card and SP interfaces.
/// </summary>
public class BattleMain : SceneRoot, IBattleCardUI, IBattleHandCardUI, IBattleSPUI
{

	[SerializeField]
	private BattleHandCardsCanvas	battleHandCardsCanvas;

	[SerializeField]
	private BattleFieldCanvas		battleFieldCanvas;

	[SerializeField]
	private BattleUICanvas			battleUICanvas;

	[SerializeField]
	private BattleTimeUI			battleTimeUI;

	/// <summary>
	/// Assigned at the top of Start and cleared just before the scene change. The static
	/// ActManagerInputNum, BattlePlayer.GetSelectSkillTargets and the ActCard constructor all reach
	/// the running battle through it.
	/// </summary>
	private static BattleMain _instance;

	/// <summary>
	/// Created in SetUp. While isObserve is true it limits which cards and SP may be used and which
	/// slot a card goes to, and the run loop steps it before the local battle instance each frame.
	/// </summary>
	private BattleObserver					battleScript;
	private bool							isDebugMode		= false;
	private bool							isUnitTest		= false;
	private bool							isSetUp			= false;
	private bool							isBattleStart	= false;
	private bool							isQuest			= false;
	/// <summary>
	/// Set only through IActionBattleStop. While true, the run loop and the replay feeder just
	/// yield frames, and BattleWait.isPause mirrors it.
	/// </summary>
	private bool							isBattleStop    = false;

	private bool							isReplay		= false;
	private bool							isReplayQuit	= false;
	/// <summary>
	/// True when battle logic runs locally through BattleInstance (tutorial, VS CPU and unit-test
	/// arcade). It decides whether the run loop steps the simulation and where ActManagerInput
	/// sends player input.
	/// </summary>
	private bool							isBattleInstance= false;
	private bool							isBattleEndAct	= false;
	/// <summary>
	/// Turned on by the run loop when more than ten rounds of turn ends are waiting. Animations are
	/// then asked to run in skip mode and speed jumps to 100. Put, SP and stamp input is refused
	/// until the queue empties or a b_end act plays.
	/// </summary>
	private bool							isBattleSkip	= false;
	/// <summary>
	/// Total of pc_status and npc_status entries, set in SetUp. GetActTimeCount divides by it so
	/// that queued turn ends are counted in whole rounds.
	/// </summary>
	private int PlayerNumber = 2;
	private float							replaySpeed;
	/// <summary>
	/// Highest act number reached with no gap below it. CheckActList advances it, and GetNextAct
	/// considers only acts numbered at or below it.
	/// </summary>
	private int 							battleActNum	= 0;
	/// <summary>
	/// The node_data time value. Each turn start shows this value minus the turn number on the
	/// timer.
	/// </summary>
	private int								battleStartTime = 0;
	/// <summary>
	/// Result code: 0 for a draw, 1 when the winning group is this side's group, and 2 otherwise,
	/// as set from the b_end act. For VS CPU and multi battles, multi adds 10 before the value goes
	/// to UserData.IsClear.
	/// </summary>
	private int								winNum			= 0;

	private string							battleBGI;
	private string							battleBGM;

	/// <summary>
	/// Pending inputs keyed by input number. An entry can be made by the send reply or by a server
	/// input result, whichever comes first, and the second arrival resolves and removes it.
	/// </summary>
	private Dictionary<int, ActInput>       actInputDic;

	/// <summary>
	/// NONE while the player may act freely. PUT_SKILL or SP_SKILL while a target is being chosen,
	/// during which most IAction* handlers return at once.
	/// </summary>
	private BattleFieldCanvas.SELECT_MODE	selectMode;
	/// <summary>
	/// Recomputes the selectable targets for the current selection. RefreshActive calls it on every
	/// refresh, so the highlights follow field changes made by acts that play during the selection.
	/// </summary>
	private Func<List<BattleCard>>			funcGetTargets;
	/// <summary>
	/// Set by IActionSPSelect when an SP has no selectable target kind. It makes RefreshActive
	/// redraw the SP start effect over all affected cards.
	/// </summary>
	private bool							isRefreshActiveSPSelectTargets;
	/// <summary>
	/// Card and slot held between IActionPutCard entering PUT_SKILL and IActionSelect sending the
	/// put with the chosen target.
	/// </summary>
	private BattleCard						selectPutCard;
	private int								selectPutCardPos;
	/// <summary>
	/// SetUp puts this side's player at index 0, then other pcs, then npcs. Message, SE and
	/// battle-end code read index 1 as the enemy.
	/// </summary>
	private BattlePlayer[]					battlePlayers;

	/// <summary>
	/// Static queue of acts received but not yet finished, so that ActManagerAdd can be called
	/// without an instance. An act stays here while it animates, and its coroutine removes it at
	/// the end.
	/// </summary>
	private static List<Dictionary<string, object>>	oActList;
	/// <summary>
	/// Acts already handed to a coroutine. GetNextAct compares entries by reference and skips
	/// these, so no act starts twice while it is still in oActList.
	/// </summary>
	private static List<Dictionary<string, object>>	PlayActList;
	private IEnumerator						coroutine;
	/// <summary>
	/// True while a request for missing act numbers is outstanding. CheckActList returns at once
	/// meanwhile, so the same gap is not requested again and the queue is left unsorted until the
	/// reply.
	/// </summary>
	private bool							IsConnectMBT1270;
	/// <summary>
	/// Recorded acts waiting to be fed to the queue by ReplayActRun, which takes them from the
	/// front in batches.
	/// </summary>
	private List<Dictionary<string, object>>	replayActList;
	/// <summary>
	/// Tweens that IActionBattleStop paused. Resuming plays only these, so tweens that were not
	/// running at pause time stay as they were.
	/// </summary>
	private List<AbstractGoTween>			stopTweenList;

	/// <summary>
	/// Goes NORMAL to CUTOFF on socket close, CUTOFF to RECONNECT on the next open, and back to
	/// NORMAL when SocketRestartProcessing re-registers the handlers.
	/// </summary>
	public ReConnectMode					Reconnectmode;
	/// <summary>
	/// Set by MBT1260Done when a rebuilt battle is multi. It skips the mbt3110 report handler on
	/// restart and adds 10 to the result code at the end.
	/// </summary>
	private bool							_IsMulti;
	/// <summary>
	/// Last input dictionary sent through MBT1220Done. Sending the same object again is ignored.
	/// </summary>
	private Dictionary<string, object>		_DicOR;
	/// <summary>
	/// Raised by OnSocketOpen and consumed by Update on a later frame, so ReConnectDone is not
	/// called from inside the socket open handler.
	/// </summary>
	private bool							_ReconnectDoneStart;


	public BattleFieldCanvas	BattleFieldCanvas	{ get { return battleFieldCanvas; } }

	public BattleHandCardsCanvas	BattleHandCardsCanvas	{ get { return battleHandCardsCanvas; } }

	public BattleUICanvas	BattleUICanvas	{ get { return battleUICanvas; } }

	public static BattleMain Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Recomputes which cards are lit. In NONE mode a hand card of this side is lit when this side
	/// has fewer than three field cards and energy at least its cost. In the selection modes the
	/// lit set is whatever funcGetTargets returns. Every job, hand and field card of every player
	/// is then switched on or off by reference membership in that set.
	/// </summary>
	private void RefreshActive()
	{

		List<BattleCard> activeCards;
		if (selectMode == BattleFieldCanvas.SELECT_MODE.NONE) {
			activeCards = new List<BattleCard>();
			foreach (BattleCard battleCard in battlePlayers[0].handCards) {
				bool isActive = true;
				// Example: with two field cards and energy 2.5, a cost 2 card lights and a cost 3
				// card stays dim. With three field cards nothing in the hand lights.
				if (3 <= battlePlayers[0].fieldCards.Count) {
					isActive = false;
				}
				else if(battlePlayers[0].energy_f < battleCard.Cost) {
					isActive = false;
				}
				if (isActive) {
					activeCards.Add(battleCard);
				}
			}
		}
		else if (selectMode == BattleFieldCanvas.SELECT_MODE.PUT_SKILL) {
			// PUT_SKILL also redraws the target markers on the field canvas. SP_SKILL restarts the
			// SP start effect only when the refresh flag is set.
			activeCards = funcGetTargets();
			battleFieldCanvas.SelectTarget(selectMode, activeCards);
		}
		else if (selectMode == BattleFieldCanvas.SELECT_MODE.SP_SKILL) {
			activeCards = funcGetTargets();
			if (isRefreshActiveSPSelectTargets) {
				battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.START, activeCards);
			}
		}
		else {
			activeCards = new List<BattleCard>();
		}
			
		// Gathers the cards of all players, so cards of the other side are also switched off when
		// they are not in the lit set.
		List<BattleCard> jobCards = new List<BattleCard> ();
		List<BattleCard> handCards = new List<BattleCard> ();
		List<BattleCard> fieldCards = new List<BattleCard>();
		foreach (BattlePlayer player in battlePlayers) {
			jobCards.Add (player.jobCard);
			handCards.AddRange (player.handCards);
			fieldCards.AddRange(player.fieldCards);
		}

		foreach(BattleCard jobCard in jobCards) {
			bool isActive = false;
			foreach(BattleCard activeCard in activeCards) {
				if(jobCard == activeCard) {
					isActive = true;
					break;
				}
			}
			// Job cards are read through BattleJobCardUI, which also refreshes its SP button state
			// on every call.
			BattleJobCardUI battleJobCardUI = jobCard.battleCardObject.GetComponent<BattleJobCardUI>();
			battleJobCardUI.ViewActive = isActive;
			battleJobCardUI.RefreshSPActive();
		}
		foreach(BattleCard handCard in handCards) {
			bool isActive = false;
			foreach(BattleCard activeCard in activeCards) {
				if(handCard == activeCard) {
					isActive = true;
					break;
				}
			}
			// Hand and field cards without a game object are passed over, and a field object
			// without a BattleCardUI is passed over as well.
			if(handCard.battleCardObject != null) {
				handCard.battleCardObject.GetComponent<BattleHandCardUI>().CardImageUI.ViewActive = isActive;
			}
		}
		foreach(BattleCard fieldCard in fieldCards) {
			bool isActive = false;
			foreach(BattleCard activeCard in activeCards) {
				if(fieldCard == activeCard) {
					isActive = true;
					break;
				}
			}
			if(fieldCard.battleCardObject != null) {
				BattleCardUI bcui = fieldCard.battleCardObject.GetComponent<BattleCardUI>();
				if(bcui != null) {
					bcui.CardImageUI.ViewActive = isActive;
				}
			}
		}

	}

	/// <summary>
	/// Resets the act counter and replaces both static lists, so any acts queued before this call
	/// are dropped, and then starts the run loop. SetUp calls it after starting the act source.
	/// </summary>
	public void ActManagerStart()
	{
		battleActNum = 0;
		oActList = new List<Dictionary<string, object>>();
		PlayActList = new List<Dictionary<string, object>>();
		coroutine = ActManagerRun();
		StartCoroutine(coroutine);
	}

	/// <summary>
	/// Counts queued t_end acts and divides by the player count with integer division. Example:
	/// with two players, five queued turn ends give 2.
	/// </summary>
	private int GetActTimeCount()
	{
		int count = 0;
		foreach(Dictionary<string, object> oActDic in oActList) {
			if(oActDic.ContainsKey("t_end")) {
				count++;
			}
		}
		return count/PlayerNumber;
	}

	/// <summary>
	/// Sorts the queue by num, removes an entry whose num equals the one before it, and moves
	/// battleActNum through each consecutive number. Every number skipped in a gap is collected and
	/// requested from the server. Example: with battleActNum 4 and nums 3, 5, 5, 8, the 3 is kept,
	/// the second 5 is removed, battleActNum becomes 5, and 6 and 7 are requested, leaving
	/// battleActNum at 5 until they arrive.
	/// </summary>
	private void CheckActList()
	{
		if (IsConnectMBT1270) {
			return;
		}
		oActList.Sort((Dictionary<string, object> a, Dictionary<string, object> b) => {
			// MiniJSON yields whole numbers as boxed long, which is why every numeric read in this
			// class unboxes to long before casting to int.
			return (int)(long)a["num"] - (int)(long)b["num"];
		});
		bool flagGap = false;
		int befNum = 0;
		int tmpNum = battleActNum;
		List<object> actNumList = new List<object> ();
		for(int i=0; i<oActList.Count; i++) {
			Dictionary<string, object> oActDic = oActList[i];
			int actNum = (int)(long)oActDic["num"];

			// Because befNum starts at 0, an entry numbered 0 is removed here as well.
			if(actNum == befNum) {
				oActList.RemoveAt(i);
				i--;
				continue;
			}

			// Numbers at or below battleActNum were counted on an earlier pass and only update
			// befNum.
			if(actNum <= battleActNum) {
				befNum = actNum;
				continue;
			}

			// A number one above battleActNum closes no gap and advances the counter. Any number
			// after a gap takes the other branch, so battleActNum stops at the gap.
			if(actNum == (battleActNum+1)) {
				battleActNum++;
				tmpNum++;
			}
			else{
				flagGap = true;
				tmpNum++;
				// tmpNum tracks the last number accounted for, so consecutive gaps in one pass add
				// each missing number once.
				for ( ; tmpNum < actNum ; tmpNum++) {
					actNumList.Add ((long)tmpNum);
				}
			}
			befNum = actNum;
		}

		if (flagGap) {
			Debug.Log ("<color=red> act num:"+battleActNum+"</color>");
			MBT1270Done (actNumList);
		}
	}

	/// <summary>
	/// Scans acts numbered up to battleActNum in sorted order and returns the first one allowed to
	/// start now, or null. Turn-end, battle-end, message, SE and debug acts start only from the
	/// head of the queue, so they wait for everything before them. Turn starts, a_end and stamps
	/// may start anywhere. Every other act is a card act and may start ahead of earlier acts only
	/// when none of its cards share an index, or a field slot on the same side, with cards of acts
	/// scanned before it.
	/// </summary>
	private Dictionary<string, object> GetNextAct()
	{
		Dictionary<string, object> ans = null;
		List<ActCard> actCards = new List<ActCard> ();
		int searchIdx = 0;
		int andCount = 0;
		// Once a scanned skill act targets a whole side, every later attack or put act in this
		// scan is held back.
		bool isNeedChargeUpdate = false;
		for(; searchIdx < oActList.Count; searchIdx++) {
			Dictionary<string, object> oActDic = oActList[searchIdx];

			int actNum = (int)(long)oActDic["num"];
			// The queue is sorted, so the first number above battleActNum ends the scan.
			if(actNum > battleActNum) {
				break;
			}

			bool isPlayActTime = false;
			bool isPlayAct = false;
			bool isPutAct = false;
			bool isDamageAct = false;
			bool isDeckDamageAct = false;


			// Reference comparison: the act is already animating, but its cards are still recorded
			// below so later acts on the same cards keep waiting.
			foreach(Dictionary<string, object> playActDic in PlayActList) {
				if(playActDic == oActDic) {
					isPlayActTime = true;
					break;
				}
			}

			if(oActDic.ContainsKey("t_start")) {
				isPlayAct = true;
			}
			else if(oActDic.ContainsKey("a_end")) {
				isPlayAct = true;
			}
			else if(oActDic.ContainsKey("t_end")) {
				andCount++;
				if(searchIdx == 0) {
					isPlayAct = true;
				}
			}
			else if(oActDic.ContainsKey("b_end")) {
				if(searchIdx == 0) {
					isPlayAct = true;
				}
			}
			else if(oActDic.ContainsKey("msg")) {
				if(searchIdx == 0) {
					isPlayAct = true;
				}
			}
			else if(oActDic.ContainsKey("se")) {
				if(searchIdx == 0) {
					isPlayAct = true;
				}
			}
			else if(oActDic.ContainsKey("stamp")) {
				isPlayAct = true;
			}
			else if(oActDic.ContainsKey("dev_trash")) {
				if(searchIdx == 0) {
					isPlayAct = true;
				}
			}
			else if(oActDic.ContainsKey("dev_draw_card")) {
				if(searchIdx == 0) {
					isPlayAct = true;
				}
			}
			else {
				// Card acts: collect the card indexes this act touches, then compare them with
				// those gathered from earlier card acts.
				List<ActCard> btCards = new List<ActCard> ();
				int playerNum = 0;
				// playerNum defaults to 0 when the act has no player key.
				if(oActDic.ContainsKey("player")) {
					playerNum = (int)(long)oActDic["player"];
				}
				BattlePlayer player = null;
				foreach(BattlePlayer player1 in battlePlayers) {
					if(player1.playerNum == playerNum) {
						player = player1;
						break;
					}
				}

				Dictionary<string, object> actParamDic = null;

				if(oActDic.ContainsKey("put")) {
					isPutAct = true;
					actParamDic = (Dictionary<string, object>)oActDic["put"];
				}
				else if(oActDic.ContainsKey("dd")) {
					isDeckDamageAct = true;
					actParamDic = (Dictionary<string, object>)oActDic["dd"];
				}
				else if(oActDic.ContainsKey("atk")) {
					isDamageAct = true;
					actParamDic = (Dictionary<string, object>)oActDic["atk"];
				}
				else if (oActDic.ContainsKey ("skill")) {
					actParamDic = (Dictionary<string, object>)oActDic ["skill"];

					// The card using the skill always belongs to a skill act's card set, whatever
					// the cardarray holds.
					int useIndex = (int)(long)actParamDic ["use_card"];
					btCards.Add (new ActCard (useIndex, player));

					int skillId = (int)(long)actParamDic ["skill_id"];
					Skill useSkill = new Skill (skillId);
					// Skills aimed at a whole side, or at a player and a whole side, set the hold
					// on later attacks and puts. Single-target kinds leave it as it is.
					switch (useSkill.target) {
					case SKILL_TARGET.FRIEND_ALL:
					case SKILL_TARGET.ENEMY_ALL:
					case SKILL_TARGET.PLAYER_FRIEND_ALL:
					case SKILL_TARGET.ENEMY_PLAYER_ENEMY_ALL:
						isNeedChargeUpdate = true;
						break;
					case SKILL_TARGET.SELF:
					case SKILL_TARGET.ENEMY_R1:
					case SKILL_TARGET.ENEMY:
					case SKILL_TARGET.ENEMY_AD:
					case SKILL_TARGET.NEW_CARD:
					case SKILL_TARGET.NEW_CARD_R1:
					case SKILL_TARGET.NEW_CARD_R2:
					case SKILL_TARGET.ENEMY_PLAYER:
					case SKILL_TARGET.SELECT:
					case SKILL_TARGET.SELECT_ENEMY:
					case SKILL_TARGET.PLAYER:
						break;
					}

				}
				else if(oActDic.ContainsKey("sub_skill")) {
					actParamDic = (Dictionary<string, object>)oActDic["sub_skill"];
				}
				else if(oActDic.ContainsKey("count_skill")) {
					actParamDic = (Dictionary<string, object>)oActDic["count_skill"];
				}
				else if(oActDic.ContainsKey("sp")) {
					actParamDic = (Dictionary<string, object>)oActDic["sp"];
					// An SP act is keyed by the acting player's job card.
					int useIndex = player.jobCard.index;
					btCards.Add (new ActCard (useIndex, player));
				}
				else if(oActDic.ContainsKey("trash")) {

				}
				else {
					Debug.Log("err act");
				}

				// A trash act's only card is the trashed one. The other card acts take their cards
				// from cardarray, with pos from the act when given.
				if(oActDic.ContainsKey("trash")) {
					int trashIndex = (int)(long)oActDic["trash"];
					btCards.Add(new ActCard(trashIndex, player));
				}
				else if(actParamDic.ContainsKey("cardarray")) {
					List<System.Object> cardArrayObj = (List<System.Object>)actParamDic["cardarray"];
					foreach(Dictionary<string, object> cardObj in cardArrayObj) {
						Dictionary<string, object> cardInfoObj =  (Dictionary<string, object>)cardObj["card"];
						int cardIndex = (int)(long)cardInfoObj["index"];
						ActCard actCard = new ActCard(cardIndex, player);
						if(cardInfoObj.ContainsKey("pos")) {
							actCard.pos = (int)(long)cardInfoObj["pos"];
						}
						if(!btCards.Contains(actCard)) {
							btCards.Add(actCard);
						}
					}
				}

				// Two cards share a slot when both sit on a field slot above 0 on the same side. A
				// card at position 0 is not on the field, so it clashes only by index.
				Func<ActCard, ActCard, bool> isSamePosition = (actCardA, actCardB) => {
					if (0 < actCardA.pos && actCardA.pos == actCardB.pos && actCardA.isThisSide == actCardB.isThisSide)
					{
						return true;
					}
					return false;
				};
				// Example: if a skill whose cardarray holds index 20 is scanned first, a later
				// attack whose cardarray also holds 20 is grouped and waits. A put whose cards are
				// at other indexes and slots can start before the skill ends.
				bool isGroup = false;
				foreach(ActCard btCard1 in btCards) {
					foreach(ActCard btCard2 in actCards) {
						if(btCard1.index == btCard2.index) {
							isGroup = true;
						}
						else if (isSamePosition(btCard1, btCard2))
						{
							isGroup = true;
						}
					}
				}
				if(!isGroup) {
					isPlayAct = true;
				}

				// This act's cards join the set whether or not it can start, so acts behind it are
				// also kept from passing it.
				foreach(ActCard btCard1 in btCards) {
					bool isAdd = true;
					foreach(ActCard btCard2 in actCards) {
						if(btCard1.index == btCard2.index) {
							isAdd = false;
							break;
						}
					}
					if(isAdd) {
						actCards.Add(btCard1);
					}
				}

			}

			// Acts not allowed to start, or already animating, are passed over and the scan
			// continues.
			if(!isPlayAct || isPlayActTime) {
				continue;
			}

			if(isNeedChargeUpdate && (isDamageAct || isPutAct)) {
				continue;
			}
		
			// Deck damage plays only from the head of the queue.
			if(isDeckDamageAct && searchIdx > 0) {
				continue;
			}

			ans = oActDic;
			break;
		}

		return ans;
	}

	/// <summary>
	/// Applies an act's cardarray to the matching BattleCard objects, found by index across all
	/// players, and returns them in array order. With isAddCard, an unknown index creates a card
	/// for actPlayer. The new card is summoned straight to the field if its entry has a player key,
	/// and drawn into the hand otherwise. Without isAddCard, unknown indexes are logged and left
	/// out of the result.
	/// </summary>
	private static List<BattleCard> SetCardArray(List<System.Object> cardArrayObj, BattlePlayer[] players, BattlePlayer actPlayer, bool isAddCard = false)
	{
		List<BattleCard> cardList = new List<BattleCard> ();
		foreach(Dictionary<string, object> cardObj in cardArrayObj) {
			Dictionary<string, object> cardInfoObj =  (Dictionary<string, object>)cardObj["card"];
			int cardIndex = (int)(long)cardInfoObj["index"];
			BattleCard btCard = BattlePlayer.GetPlayersCardWithIndex(players, cardIndex);
			if(isAddCard && btCard == null) {
				Debug.Log("add new card index:"+cardIndex);
				if(cardInfoObj.ContainsKey("card_id")) {
					int cardId = (int)(long)cardInfoObj["card_id"];
					int lv = (int)(long)cardInfoObj["lv"];
					// The new status takes card_id and lv from the entry, and the last three
					// CardStatus arguments are passed as 0.
					btCard = new BattleCard(actPlayer, new CardStatus(cardId, lv, cardIndex, 0, 0, 0) );
				}
				else {
					// Without card_id the card keeps a default status, and only its index is set.
					btCard = new BattleCard(actPlayer);
					btCard.index = cardIndex;
				}

				if (cardInfoObj.ContainsKey ("player")) {
					actPlayer.SummonCard (btCard);
				} else {
					actPlayer.DrawCard (btCard);
				}
			}
			else {
			
				if(btCard == null) {
					Debug.Log("<color=red> null index:"+cardIndex+"</color>");
					continue;
				}
				// A card_id on a known card replaces its whole status, which resets attack, HP,
				// max HP, cost and skills before the fields below adjust them.
				if(cardInfoObj.ContainsKey("card_id")) {
					int cardId = (int)(long)cardInfoObj["card_id"];
					int lv = (int)(long)cardInfoObj["lv"];
					btCard.CardStatus = new CardStatus(cardId, lv, cardIndex, 0, 0, 0);
				}
			}

			// speed and speed_max are read together. Fields that are absent keep the card's
			// previous values, except value.
			if(cardInfoObj.ContainsKey("speed")) {
				btCard.actSpeed = (int)(long)cardInfoObj["speed"];
				btCard.actSpeedMax = (int)(long)cardInfoObj["speed_max"];
			}
				
			if(cardInfoObj.ContainsKey("pos")) {
				btCard.battlePosition = (int)(long)cardInfoObj["pos"];
			}

			// effectarray replaces the effect list rather than extending it. AddEffectSkill then
			// applies its own duplicate and CANCEL rules to each entry.
			if(cardInfoObj.ContainsKey("effectarray")) {
				btCard.effectSkillList.Clear();
				List<System.Object> effectArray = (List<System.Object>)cardInfoObj["effectarray"];
				foreach(Dictionary<string, object> effectObj in effectArray) {
					Dictionary<string, object> effectInfoObj =  (Dictionary<string, object>)effectObj["effect"];
					int skillIndex = (int)(long)effectInfoObj["index"];
					int skillId = (int)(long)effectInfoObj["skill_id"];
					int p1 = (int)(long)effectInfoObj["p1"];
					int p2 = (int)(long)effectInfoObj["p2"];
					Skill addSKill = new Skill(skillId);
					addSKill.EffP1 = p1;
					addSKill.EffP2 = p2;
					btCard.AddEffectSkill(skillIndex, addSKill);
				}
			}

			// actValue falls back to 0 when value is absent, so a value shown for an earlier act
			// does not carry over.
			if(cardInfoObj.ContainsKey("value")) {
				btCard.actValue = (int)(long)cardInfoObj["value"];
			}
			else {
				btCard.actValue = 0;
			}
			if(cardInfoObj.ContainsKey("def")) {
				// HP is set through the property, which clamps to HPMax including effect bonuses.
				// That is why the effects are applied before this line.
				btCard.HP = (int)(long)cardInfoObj["def"];
			}

			cardList.Add(btCard);

		}

		return cardList;
	}

	/// <summary>
	/// Main loop, one pass per frame or wait. Each pass steps the local simulation, repairs the
	/// queue, adjusts the speed and plays the opening once. It then either ends the battle or
	/// starts the next playable act as its own coroutine. After starting an act it loops again
	/// without yielding, so several acts can start in the same frame and animate side by side.
	/// </summary>
	private IEnumerator ActManagerRun()
	{
		bool frameWait = true;
		float battleSpeed = 1f;

		while(true) {
			if(isBattleStop) {
				yield return null;
				continue;
			}

			// frameWait allows only one simulation step per frame. It is raised again only after a
			// plain frame yield, so the extra passes that start acts in the same frame do not step
			// the simulation again.
			if(frameWait && isBattleInstance) {
				frameWait = false;
				// Under a script the script runs first and can stop the simulation for that frame.
				if(battleScript.isObserve) {
					battleScript.Run(Time.deltaTime);
					if(!battleScript.isStop) {
						BattleInstance.Instance.ActRun(Time.deltaTime);
					}
				}
				else {
					BattleInstance.Instance.ActRun(Time.deltaTime);
				}
			}
			CheckActList();

			float oldBattleSpeed = battleSpeed;
			int andCount = GetActTimeCount();
			// More than ten waiting rounds switch on skip mode at speed 100. Otherwise speed grows
			// by 0.1 for each waiting round beyond the first, so four rounds give 1.3. Skip mode
			// stays on until the queue is empty.
			if(10 < andCount) {
				isBattleSkip = true;
				battleUICanvas.SkipMask(true);
				battleSpeed = 100f;
			}
			if(!isBattleSkip && andCount > 1) {
				battleSpeed = 1f + ((andCount - 1) * 0.1f);
			}
			if(oActList.Count == 0) {
				isBattleSkip = false;
				battleUICanvas.SkipMask(false);
				battleSpeed = 1f;
			}
			// A replay speed above 1 overrides the computed speed.
			if(isReplay && 1f < replaySpeed) {
				battleSpeed = replaySpeed;
			}
			// Speed is pushed to effects and tweens only when it changed on this pass.
			if(oldBattleSpeed != battleSpeed) {
				SetBattleSpeed (battleSpeed);
			}

			// The opening runs once. In skip mode the VS effects and fixed waits are left out, but
			// the hand is still dealt and its duration awaited.
			if(!isBattleStart) {
				if(!isBattleSkip) {

					SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm012", 0f, false);
					battleFieldCanvas.ViewBattleVSEffect();

					EffectController.Instance.PlayEffect ("effect904", BattleWait.timeScale , 0f, battleFieldCanvas.MainRect.position);

					yield return new BattleWait(3f);

					EffectController.Instance.PlayEffect ("effect900", BattleWait.timeScale , 0f, battleFieldCanvas.MainRect.position);

					yield return new BattleWait(1f);
				}
				float time = battleHandCardsCanvas.BattleStart(isBattleSkip);
				yield return new BattleWait(time);
				// Raising frameWait lets the simulation step again right after the opening's long
				// waits.
				frameWait = true;
				SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(battleBGM, 0f, true);
				isBattleStart = true;
			}


			// The scene ends only when the queue is empty and either a b_end act has been played
			// or the replay was quit. isBattleEndAct is set when b_end starts, but the queue
			// empties only when ActBattleEnd removes the act, so the scene change waits for the
			// ending animation. Otherwise the loop idles one frame.
			if(oActList.Count == 0 || isReplayQuit) {
				if(isBattleEndAct || isReplayQuit) {

					SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(true);
					BattleMain._instance = null;

					if (isUnitTest)
					{

					}else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.TUTORIAL)
					{
						SingletonMonoBehaviour<UserData>.Instance.IsClear = winNum;
						SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TUTORIAL, true);
					}
					else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.ARCADE || SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.FRIEND)
					{
						SocketOff();
						SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp = true;
						SingletonMonoBehaviour<UserData>.Instance.Battledata.Win = winNum;
						SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCADE, true);
					}
					else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.VSCPU || SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.MULTI)
					{
					    // Multi battles report their result code offset by 10.
					    if(_IsMulti)
						{
						    winNum += 10;
						}
						SingletonMonoBehaviour<UserData>.Instance.IsClear = winNum;
						SingletonMonoBehaviour<UserData>.Instance.BattleLog = BattleInstance.BattleLog;
						SingletonMonoBehaviour<UserData>.Instance.BattleInputarray = BattleInstance.BattleInputarray;
						SingletonMonoBehaviour<UserData>.Instance.BattleActarray = BattleInstance.BattleActarray;
						SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.QUEST, true);
					}
					else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.REPLAY)
					{
						SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene (SceneName.ARCADE, true);
					}
					// Leaving the loop ends this coroutine once the scene change has been
					// requested.
					break;
				}
				yield return null;
				frameWait = true;
			}else {

				// A null result means every queued act is blocked or already playing, so the loop
				// waits a frame before scanning again.
				Dictionary<string, object> oActDic = GetNextAct();
				if(oActDic == null) {
					yield return null;
					frameWait = true;
					continue;
				}
				// Recorded before the coroutine starts, so the next GetNextAct call in this same
				// frame skips it.
				PlayActList.Add(oActDic);
				
				int playerNum = 0;
				if(oActDic.ContainsKey("player")) {
					playerNum = (int)(long)oActDic["player"];
				}
				BattlePlayer actPlayer = null;
				foreach(BattlePlayer battlePlayer in battlePlayers) {
					if(battlePlayer.playerNum == playerNum) {
						actPlayer = battlePlayer;
						break;
					}
				}

				
				// Each branch updates the model state right away and leaves only the animation to
				// its coroutine, so acts chosen later, RefreshActive and the input checks already
				// see the new state. Turn start example: a limit of 300 at turn 12 shows 288, and
				// the SP recast count drops by one when above 0.
				if(oActDic.ContainsKey("t_start")) {
					Dictionary<string, object> tStartDic = (Dictionary<string, object>)oActDic["t_start"];
					actPlayer.energy_f = objectToFloat(tStartDic["energy"]);
					actPlayer.energy_up = objectToFloat(tStartDic["energy_up"]);
					int turn = (int)((long)tStartDic["turn"]);
					int battleTime = battleStartTime - turn;
					if(0 < actPlayer.jobCard.spRecastTime) {
						actPlayer.jobCard.spRecastTime--;
					}
					StartCoroutine(ActTurnStart(oActDic, actPlayer, battleTime));
				}
				else if(oActDic.ContainsKey("put")) {

					Dictionary<string, object> putDic = (Dictionary<string, object>)oActDic["put"];
					int putIndex = (int)(long)putDic["put_card"];
					int drawIndex = (int)(long)putDic["draw_card"];
					int message = 0;
					int se = 0;
					if(putDic.ContainsKey("msg")) {
						message = (int)(long)putDic["msg"];
					}
					if(putDic.ContainsKey("se")) {
						se = (int)(long)putDic["se"];
					}

					BattleCard putCard = null;
					BattleCard drawCard = null;
					// With draw_card 0 the cardarray is applied first, so the put card exists even
					// if it first appears in that array. With a draw, the put comes first, so the
					// card drawn through cardarray can take the hand position the put card left.
					if(drawIndex == 0) {
						SetCardArray((List<System.Object>)putDic["cardarray"], battlePlayers, actPlayer, true);
						putCard = actPlayer.GetCardWithIndex(putIndex);
						actPlayer.PutCard(putCard);
					}
					else {
						putCard = actPlayer.GetCardWithIndex(putIndex);
						actPlayer.PutCard(putCard);
						SetCardArray((List<System.Object>)putDic["cardarray"], battlePlayers, actPlayer, true);
						drawCard = actPlayer.GetCardWithIndex(drawIndex);
					}
					// Energy is taken from the act after the put rather than computed from the
					// cost.
					actPlayer.energy_f = objectToFloat(putDic["energy"]);

					StartCoroutine(ActPutCard(oActDic, actPlayer, putCard, drawCard, message, se));

				}
				else if(oActDic.ContainsKey("dd")) {
					Dictionary<string, object> damageDic = (Dictionary<string, object>)oActDic["dd"];


					// The deck count is stored before the animation, and ActDeckDamage reads it to
					// choose whether to show the empty-deck effect.
					actPlayer.deckNum = (int)(long)damageDic["dn"];
					SetCardArray((List<System.Object>)damageDic["cardarray"], battlePlayers, actPlayer);
					StartCoroutine(ActDeckDamage(oActDic, actPlayer));

				}
				else if(oActDic.ContainsKey("atk")) {
					Dictionary<string, object> atkDic = (Dictionary<string, object>)oActDic["atk"];
					int atkIndex = (int)(long)atkDic["atk_card"];
					int defIndex = (int)(long)atkDic["def_card"];

					// The attacker is looked up only in the acting player's cards, while the
					// defender is looked up across all players.
					BattleCard atkCard = actPlayer.GetCardWithIndex(atkIndex);
					BattleCard defCard =  BattlePlayer.GetPlayersCardWithIndex(battlePlayers, defIndex);

					List<BattleCard> targetCards = SetCardArray((List<System.Object>)atkDic["cardarray"], battlePlayers, actPlayer);
					StartCoroutine(ActAttack(oActDic, atkCard, defCard, targetCards));
				}
				else if(oActDic.ContainsKey("skill")) {
					Dictionary<string, object> skillDic = (Dictionary<string, object>)oActDic["skill"];
					int skillId = (int)(long)skillDic["skill_id"];
					int useIndex = (int)(long)skillDic["use_card"];
					BattleCard useCard =  BattlePlayer.GetPlayersCardWithIndex(battlePlayers, useIndex);
					// Skills may bring new cards into play, so unknown indexes are added here.
					List<BattleCard> cardArray = SetCardArray((List<System.Object>)skillDic["cardarray"], battlePlayers, actPlayer, true);
					Skill useSkill = new Skill(skillId);
					StartCoroutine(ActSkill(oActDic, useCard, useSkill, cardArray));
				}
				else if(oActDic.ContainsKey("sub_skill")) {
					Dictionary<string, object> skillDic = (Dictionary<string, object>)oActDic["sub_skill"];
					List<BattleCard> cardArray = SetCardArray((List<System.Object>)skillDic["cardarray"], battlePlayers, actPlayer);
					StartCoroutine(ActSubSkill(oActDic, cardArray));
				}
				else if(oActDic.ContainsKey("count_skill")) {
					Dictionary<string, object> skillDic = (Dictionary<string, object>)oActDic["count_skill"];
					List<BattleCard> cardArray = SetCardArray((List<System.Object>)skillDic["cardarray"], battlePlayers, actPlayer);
					StartCoroutine(ActCountSkill(oActDic, cardArray));
				}
				else if(oActDic.ContainsKey("sp")) {
					Dictionary<string, object> spDic = (Dictionary<string, object>)oActDic["sp"];
					int spId = (int)(long)spDic["sp_id"];
					
					SPAttack useSp = null;
					// The SP is matched against the job card's first SP slot only. The recast time
					// and cooldown display are set before the SP animation starts.
					if(actPlayer.jobCard.spAttack1.spId == spId) {
						useSp = actPlayer.jobCard.spAttack1;
					}

					UseSPStart();
					actPlayer.jobCard.spRecastTime = useSp.recast;
					
					BattleJobCardUI playerCardUI = actPlayer.jobCard.battleCardObject.GetComponent<BattleJobCardUI>();
					playerCardUI.SetSPCoolDown();
					StartCoroutine(ActSPAttack(oActDic, actPlayer, useSp));
				}
				else if(oActDic.ContainsKey("trash")) {
					// The trashed card leaves whichever of field or hand holds it and joins the
					// trash pile before its move animation.
					int trashIndex = (int)(long)oActDic["trash"];
					BattleCard trashCard =  BattlePlayer.GetPlayersCardWithIndex(battlePlayers, trashIndex);
					actPlayer.fieldCards.Remove(trashCard);
					actPlayer.handCards.Remove(trashCard);
					actPlayer.trashCards.Add(trashCard);
					StartCoroutine(ActTrash(oActDic, actPlayer, trashCard));
				}
				else if(oActDic.ContainsKey("msg")) {
					int message = (int)(long)oActDic["msg"];
					StartCoroutine(ActMessage(oActDic, message));
				}
				else if(oActDic.ContainsKey("se")) {
					int se = (int)(long)oActDic["se"];
					StartCoroutine(ActSE(oActDic, se));
				}
				else if(oActDic.ContainsKey("stamp")) {
					Dictionary<string, object> stampDic = (Dictionary<string, object>)oActDic["stamp"];
					int no = (int)(long)stampDic["no"];
					int group = (int)(long)stampDic["group"];
					StartCoroutine(ActStamp(oActDic, actPlayer, no, group));
				}
				else if(oActDic.ContainsKey("a_end")) {
					Dictionary<string, object> aendDic = (Dictionary<string, object>)oActDic["a_end"];
					List<BattleCard> targetCards = new List<BattleCard>();
					if(aendDic.ContainsKey("cardarray")) {
						targetCards = SetCardArray((List<System.Object>)aendDic["cardarray"], battlePlayers, actPlayer);
					}
					StartCoroutine(ActAEnd(oActDic, targetCards));
				}
				else if(oActDic.ContainsKey("t_end")) {
					Dictionary<string, object> tendDic = (Dictionary<string, object>)oActDic["t_end"];
					// SP gauge and SP reserve for the player are taken from the turn-end act.
					actPlayer.jobCard.sp = (int)(long)tendDic["sp"];
					actPlayer.energySPreserve = (int)(long)tendDic["spr"];
					StartCoroutine(ActTurnEnd(oActDic, actPlayer));
				}
				else if(oActDic.ContainsKey("b_end")) {
					// Ending the battle also ends skip mode, so the result always plays at normal
					// speed.
					isBattleEndAct = true;
					isBattleSkip = false;
					battleUICanvas.SkipMask(false);
					Dictionary<string, object> endDic = (Dictionary<string, object>)oActDic["b_end"];
					// A winning group of 0 means a draw. Otherwise it is compared with this side's
					// group: with this side in group 2, a win of 2 gives 1 and a win of 1 gives 2.
					int winGroup = (int)(long)endDic["win"];
					// Any nonzero time_up counts as a time-up ending.
					bool isTimeUp = ((int)(long)endDic["time_up"] == 0) ? false : true;
					if(winGroup == 0) {
						winNum = 0;
					}
					else if(winGroup == battlePlayers[0].group) {
						winNum = 1;
					}
					else {
						winNum = 2;
					}
					StartCoroutine(ActBattleEnd(oActDic, winNum, isTimeUp));
				}
				else if(oActDic.ContainsKey("dev_trash")) {
					// The debug trash act updates the lists and animates exactly like trash.
					int trashIndex = (int)(long)oActDic["dev_trash"];
					BattleCard trashCard =  BattlePlayer.GetPlayersCardWithIndex(battlePlayers, trashIndex);
					actPlayer.fieldCards.Remove(trashCard);
					actPlayer.handCards.Remove(trashCard);
					actPlayer.trashCards.Add(trashCard);
					StartCoroutine(ActTrash(oActDic, actPlayer, trashCard));
				}
				else if(oActDic.ContainsKey("dev_draw_card")) {
					Dictionary<string, object> debugDrawDic = (Dictionary<string, object>)oActDic["dev_draw_card"];
					int drawIndex = (int)(long)debugDrawDic["draw_card"];
					SetCardArray((List<System.Object>)debugDrawDic["cardarray"], battlePlayers, actPlayer, true);
					BattleCard drawCard = actPlayer.GetCardWithIndex(drawIndex);
					StartCoroutine(DebugDraw(oActDic, actPlayer, drawCard));
				}
			}
		}
	}

	/// <summary>
	/// MiniJSON yields double for numbers with a fraction and long for whole numbers. Unboxing a
	/// long as double throws, so the catch converts it through long instead. Example: 2.5 gives
	/// 2.5f, and 3 gives 3f.
	/// </summary>
	private float objectToFloat(System.Object obj) {
		try {
			return (float)((double)obj);
		}
		catch {
			return (long)obj;
		}
	}

	/// <summary>
	/// Builds the put input: card index, field slot 1 to 3, and the chosen target's index or 0 for
	/// none. Values are boxed as long to match parsed JSON.
	/// </summary>
	public static Dictionary<string, object> IDictionaryPut(int indexNum, int putPos, int putSelect)
	{
		return new Dictionary<string, object>
		{
			{
				"put",
				new Dictionary<string, object>
				{
					{
						"index",
						(long)indexNum
					},
					{
						"pos",
						(long)putPos
					},
					{
						"select",
						(long)putSelect
					}
				}
			}
		};
	}

	/// <summary>
	/// SP input: the SP id and the index of the chosen target card.
	/// </summary>
	public static Dictionary<string, object> IDictionarySP(int spID, int indexNum)
	{
		return new Dictionary<string, object>
		{
			{
				"sp",
				new Dictionary<string, object>
				{
					{
						"sp_id",
						(long)spID
					},
					{
						"index",
						(long)indexNum
					}
				}
			}
		};
	}

	/// <summary>
	/// Stamp input: stamp number and group.
	/// </summary>
	public static Dictionary<string, object> IDictionaryStamp(int no, int group)
	{
		return new Dictionary<string, object>
		{
			{
				"stamp",
				new Dictionary<string, object>
				{
					{
						"no",
						(long)no
					},
					{
						"group",
						(long)group
					}
				}
			}
		};
	}

	/// <summary>
	/// Retire input, a single flag of 1.
	/// </summary>
	public static Dictionary<string, object> IDictionaryRetire()
	{
		return new Dictionary<string, object>
		{
			{
				"retire",
				(long)1
			}
		};
	}

	public static Dictionary<string, object> IDictionaryDebugTrash(int indexNum)
	{
		return new Dictionary<string, object>
		{
			{
				"dev_trash",
				(long)indexNum
			}
		};
	}
	/// <summary>
	/// Debug retire input carrying the job card's index.
	/// </summary>
	public static Dictionary<string, object> IDictionaryDebugRetire(int indexNum)
	{
		return new Dictionary<string, object>
		{
			{
				"dev_retire",
				(long)indexNum
			}
		};
	}
	/// <summary>
	/// Debug input for a card's action counter. The stop field carries 1 to stop and 0 to resume,
	/// as OpenDebugCard toggles it.
	/// </summary>
	public static Dictionary<string, object> IDictionaryDebugSpeed(int indexNum, int speed)
	{
		return new Dictionary<string, object>
		{
			{
				"dev_speed",
				new Dictionary<string, object>
				{
					{
						"index",
						(long)indexNum
					},
					{
						"stop",
						(long)speed
					}
				}
			}
		};
	}

	/// <summary>
	/// Only appends. Ordering, duplicates and gaps are handled by CheckActList on the next loop
	/// pass, and ActManagerStart must already have created the list.
	/// </summary>
	public static void ActManagerAdd(Dictionary<string, object> oActDic)
	{
		oActList.Add(oActDic);
	}

	/// <summary>
	/// Applies input results from the server. For this side's inputs with result 0, a number
	/// already recorded by the send reply runs its cancel action now. Otherwise a placeholder
	/// marked isCancel is stored, so the reply cancels when it arrives. All other entries just
	/// clear any record for that number.
	/// </summary>
	private void ActSetInputNum(List<System.Object> iInputArray)
	{
		foreach(Dictionary<string, object> iInputObj in iInputArray) {
			int playerNum = (int)(long)iInputObj["player"];
			int inputNum = (int)(long)iInputObj["input_num"];
			int result = (int)(long)iInputObj["result"];

			bool isRemove = true;
			if(playerNum == battlePlayers[0].playerNum && result == 0) {
				if(actInputDic.ContainsKey(inputNum)) {
					System.Action act = actInputDic[inputNum].cancelAction;
					act();
				}
				else {
					isRemove = false;
					ActInput actInput = new ActInput();
					actInput.isCancel = true;
					actInputDic[inputNum] = actInput;
				}
			}
			if(isRemove) {
				actInputDic.Remove(inputNum);
			}
		}
	}

	/// <summary>
	/// Static entry used by the socket report handler. It needs _instance to be set.
	/// </summary>
	public static void ActManagerInputNum(List<System.Object> iInputArray)
	{
		_instance.ActSetInputNum(iInputArray);
	}

	/// <summary>
	/// Sends one input and ties its cancel callback to the input number that comes back. A negative
	/// number, which is a send failure, cancels at once. A number already marked cancelled cancels
	/// and is cleared. Any other number stores the callback to wait for the server result. Replays
	/// send nothing, and neither do modes that are neither local, arcade nor friend.
	/// </summary>
	public void ActManagerInput(Dictionary<string, object> iActDic, System.Action cancelAction)
	{
		if(isReplay) {
			return;
		}

		System.Action<int> inputResponseAction = (int _inputNum) => {
			if(_inputNum < 0) {
				cancelAction();
				return;
			}

			if(actInputDic.ContainsKey(_inputNum) && actInputDic[_inputNum].isCancel) {
				cancelAction();
				actInputDic.Remove(_inputNum);
			}
			else {
				ActInput actInput = new ActInput();
				actInput.cancelAction = cancelAction;
				actInputDic[_inputNum] = actInput;
			}
		};

		if (isBattleInstance) {
			BattleInstance.Instance.ActManagerInput (battlePlayers [0].playerNum, iActDic, inputResponseAction);
		} else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.ARCADE
			               || SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.FRIEND) {
			MBT1220Done (iActDic, inputResponseAction);
		}

	}

	/// <summary>
	/// Keeps only the act dictionary of each recorded entry, in recorded order.
	/// </summary>
	private void SetReplayActArray(List<System.Object> actArray)
	{
		replayActList = new List<Dictionary<string, object>> ();
		for (int i = 0 ; i < actArray.Count ; i++) {
			Dictionary<string, object> actDic = (Dictionary<string, object>)actArray[i];
			Dictionary<string, object> oActDic = (Dictionary<string, object>)actDic["act"];
			replayActList.Add (oActDic);
		}
	}

	/// <summary>
	/// After an initial BattleWait of 5, feeds recorded acts to the queue one batch at a time, each
	/// batch ending at the next a_end, then waits 1 before the next batch. Example: t_start, put,
	/// a_end, atk, a_end go in as three acts and then two. A tail with no a_end goes in as one
	/// batch. SetUp starts this before the recorded list is set, and the first wait covers that
	/// gap.
	/// </summary>
	private IEnumerator ReplayActRun()
	{
		yield return new BattleWait (5f);
		int removeCount = 0;
		while (0 < replayActList.Count)
		{
			if (isBattleStop)
			{
				yield return null;
			}
			else
			{
				for (int i = 0 ; i < replayActList.Count ; i++) {
					Dictionary<string, object> replayAct = replayActList [i];
					ActManagerAdd (replayAct);
					removeCount = i + 1;
					if (replayAct.ContainsKey ("a_end")) {
						break;
					}
				}
				replayActList.RemoveRange(0, removeCount);

				float turnWait = 1f;
				yield return new BattleWait (turnWait);
			}


		}

	}
		
	/// <summary>
	/// With no UserData object present, the scene was opened on its own. It creates one from
	/// Resources, sets up sound, marks unit-test mode so Start loads local bundles and bundled
	/// JSON, and defaults to VS CPU.
	/// </summary>
	void Awake()
	{
		if (GameObject.Find("UserData") == null)
		{
			GameObject dataObject = (GameObject)Instantiate(Resources.Load("UserData"));
			dataObject.name = "UserData";
			SingletonMonoBehaviour<SoundManager>.Instance.Init ();
			isUnitTest = true;
			SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.VSCPU;
		}
	}
		
	/// <summary>
	/// Holds the scene transition until SetUp finishes. In network modes that happens only when the
	/// setup reply arrives.
	/// </summary>
	public override IEnumerator SceneStart()
	{
		while(!isSetUp){
			yield return null;
		}
	}

	public override IEnumerator SceneEnd()
	{
		yield return null;
	}

	/// <summary>
	/// Registers the instance, resets every flag, then sets up by battle type. Tutorial and VS CPU
	/// read local JSON. Arcade, friend and replay request the battle over the network. A battle
	/// resumed after interruption goes through RebuildBattleScene. MULTI has no branch of its own
	/// and is reached only through the rebuild.
	/// </summary>
	private IEnumerator Start()
	{
		BattleMain._instance = this;

		// Unit-test runs download and load every asset bundle locally in a fixed order. Sounds are
		// registered from the bundles only after all of them have loaded.
		if (isUnitTest) {
			// Asset Bundleのダウンロード＆ロード
			SingletonMonoBehaviour<AssetBundleManager>.Instance.IsLocalTest = true;
yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.DownloadAssetBundleCoroutine());


yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("csv"));
yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("text"));
yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("card"));
yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("job"));
yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("enemy"));
yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("image"));
yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("bgm"));
yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("se"));
yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("voice"));
			SingletonMonoBehaviour<SoundManager>.Instance.AddSoundsFromAssetBundle();
		}
		yield return null;

		Reconnectmode = ReConnectMode.NORMAL;
		_ReconnectDoneStart = false;

		isDebugMode = false;
		isBattleStart = false;
		isQuest = false;
		isBattleStop = false;
		isReplay = false;
		isReplayQuit = false;
		isBattleInstance = false;
		isBattleEndAct = false;
		isBattleSkip = false;
		isRefreshActiveSPSelectTargets = false;
		replaySpeed = 1f;
		battleStartTime = 0;
		winNum = 0;
		BattleWait.isPause = false;
		BattleWait.timeScale = 1f;
		selectMode = BattleFieldCanvas.SELECT_MODE.NONE;
		// A nonzero AwakeFromLine with battle_scene 30 requests a rebuild. Its value selects the
		// battle kind in MBT1260Done, and it is cleared so the rebuild happens once.
		if (SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine != 0 && SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == 30)
		{
			RebuildBattleScene(SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine);
			SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine = 0;
		}
		else if(SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.TUTORIAL) {
			isQuest = true;
			isBattleInstance = true;
			// The tutorial step number picks which bundled JSON supplies node_data.
			string textName = Battle.GetTutorialTextName(SingletonMonoBehaviour<UserData>.Instance.TutorialCount);
			TextAsset ta = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<TextAsset>("text", textName);
			Dictionary<string, object> info = Json.Deserialize(ta.text) as Dictionary<string, object>;
			Dictionary<string, object> nodeData = (Dictionary<string, object>)info["node_data"];
			SetUp(nodeData);
		}
		else if(SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.VSCPU) {
			isQuest = true;
			isBattleInstance = true;
			Dictionary<string, object> nodeData;
			if (isUnitTest) {
				TextAsset ta = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<TextAsset>("text", "qst1210_0214");
				Dictionary<string, object> info = Json.Deserialize(ta.text) as Dictionary<string, object>;
				nodeData = (Dictionary<string, object>)info["node_data"];
			} else {
				// VS CPU reads node_data from JSON already stored in UserData, so no request is
				// made here.
				Dictionary<string, object> info = Json.Deserialize(SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210) as Dictionary<string, object>;
				nodeData = (Dictionary<string, object>)info["node_data"];
			}
			SetUp(nodeData);
		}
		else if(SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.MULTI) {
			//マルチの場合
		}
		else if(SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.ARCADE
			|| SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.FRIEND)
		{

			if (isUnitTest) {

				// Unit-test arcade runs the battle locally instead of over the network.
				BattleInstance.isDebugPCBattle = true;
				isBattleInstance = true;

				TextAsset ta = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<TextAsset>("text", "mbt1210_0214");
				Dictionary<string, object> info = Json.Deserialize(ta.text) as Dictionary<string, object>;
				Dictionary<string, object> nodeData = (Dictionary<string, object>)info["node_data"];
				SetUp(nodeData);
			}else {
				SetUpArena();
			}

		}
		else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.REPLAY)
		{
			isReplay = true;
			if (isUnitTest) {
				
				TextAsset ta = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<TextAsset>("text", "rep1210_0214");
				Dictionary<string, object> info = Json.Deserialize(ta.text) as Dictionary<string, object>;
				Dictionary<string, object> nodeData = (Dictionary<string, object>)info["node_data"];
				SetUp(nodeData);

				List<System.Object> actarray = (List<System.Object>)nodeData["actarray"];
				SetReplayActArray (actarray);
			} else {
				SetUpReplay();
			}

		}

		// Each frame in RECONNECT, once the socket manager reports a reboot and the socket's mode
		// state is TallyHo, the handlers are registered again. Registration sets the mode back to
		// NORMAL, which stops this filter from firing again.
		this.UpdateAsObservable ()
			.Where (_ => this.Reconnectmode == global::ReConnectMode.RECONNECT && SocketManager.Instance.Reboot && SocketManager.Instance.socket.Modestate == SocketIO.ModeState.TallyHo )
			.Subscribe (_ => {
				SocketRestartProcessing();
			});
	}

	/// <summary>
	/// Registers the socket open, error and close handlers. The mbt3110 report, which delivers acts
	/// and input results, is registered only when the battle is not multi.
	/// </summary>
	private void SocketRestartProcessing()
	{
		
		SocketManager.Instance.socket.On("open", this.OnSocketOpen);
		SocketManager.Instance.socket.On("error", this.OnSocketError);
		SocketManager.Instance.socket.On("close", this.OnSocketClose);

		if (!_IsMulti) {
			SocketManager.Instance.socket.On ("mbt3110", this.OnReceiveReport);
		}
		Reconnectmode = ReConnectMode.NORMAL;

	}

	private void SocketOff()
	{
		SocketManager.Instance.socket.Off("open", this.OnSocketOpen);
		SocketManager.Instance.socket.Off("error", this.OnSocketError);
		SocketManager.Instance.socket.Off("close", this.OnSocketClose);
		SocketManager.Instance.socket.Off ("mbt3110", this.OnReceiveReport);
	}
		
	/// <summary>
	/// Runs ReConnectDone in Update, one frame after OnSocketOpen asked for it, and clears the
	/// request so it runs once.
	/// </summary>
	private void Update()
	{
		if (_ReconnectDoneStart) {
			SocketManager.Instance.ReConnectDone (null);
			_ReconnectDoneStart = false;
		}
	}

	/// <summary>
	/// Builds the players and their starting hands from node_data, initialises the three canvases,
	/// then starts the one act source that applies: the replay feeder, the local BattleInstance or
	/// the socket handlers. It starts the run loop last. isSetUp then releases SceneStart.
	/// </summary>
	private void SetUp(Dictionary<string, object> nodeData)
	{
		EffectController.removeInstance();
		actInputDic = new Dictionary<int, ActInput>();

		List<System.Object> pcStatusArray = (List<System.Object>)nodeData["pc_status"];
		// Example: two pc_status entries and one npc_status entry give three slots, with this side
		// at 0, the other pc at 1 and the npc at 2.
		PlayerNumber = pcStatusArray.Count;
		if (nodeData.ContainsKey("npc_status"))
		{
			List<System.Object> npcStatusArray = (List<System.Object>)nodeData["npc_status"];
			PlayerNumber += npcStatusArray.Count;
		}
		battlePlayers = new BattlePlayer[PlayerNumber];

		int thisPlayer = (int)(long)nodeData["player"];
		battleStartTime = (int)(long)nodeData["time"];
		battleBGI = (string)nodeData["bg"];
		battleBGM = (string)nodeData["bgm"];
		battleScript = new BattleObserver();
		if(nodeData.ContainsKey("script")) {
			battleScript.Initialize(this, (string)nodeData["script"]);
		}
		if (nodeData.ContainsKey("debug") && (int)(long)nodeData["debug"] == 1)
		{
			isDebugMode = true;
		}
		// Slot 0 is reserved for this side, so the other players are filled from 1.
		int i = 1;

		foreach (Dictionary<string, object> statusObj in pcStatusArray)
		{
			int player = (int)(long)statusObj["player"];
			int group = (int)(long)statusObj["group"];
			string name = (string)statusObj["name"];
			int jobId = (int)(long)statusObj["job_id"];
			int hp = (int)(long)statusObj["def"];
			int index = (int)(long)statusObj["index"];
			if (thisPlayer == player)
			{
				battlePlayers[0] = new BattlePlayer(player, true);
				battlePlayers[0].group = group;
				battlePlayers[0].jobCard.SetPlayer(jobId, hp, name);
				battlePlayers[0].jobCard.index = index;
			}
			else
			{
				battlePlayers[i] = new BattlePlayer(player, false);
				battlePlayers[i].group = group;
				battlePlayers[i].jobCard.SetPlayer(jobId, hp, name);
				battlePlayers[i].jobCard.index = index;
				i++;
			}
		}
		if (nodeData.ContainsKey("npc_status"))
		{
			pcStatusArray = (List<System.Object>)nodeData["npc_status"];
			foreach (Dictionary<string, object> statusObj in pcStatusArray)
			{
				int player = (int)(long)statusObj["player"];
				int group = (int)(long)statusObj["group"];
				int enemyId = (int)(long)statusObj["enemy_id"];
				int hp = (int)(long)statusObj["def"];
				int index = (int)(long)statusObj["index"];
				battlePlayers[i] = new BattlePlayer(player, false);
				battlePlayers[i].group = group;
				battlePlayers[i].jobCard.SetMonster(enemyId, hp);
				battlePlayers[i].jobCard.index = index;
				i++;
			}
		}

		// The starting hand of this side goes to slot 0. enemy_hand_cards, when present, go to
		// slot 1 as cards not on this side.
		List<System.Object> cardArrayObj = (List<System.Object>)((Dictionary<string, object>)nodeData["hand_cards"])["cardarray"];
		List<CardStatus> cardStatusList = CardStatus.GetCardStatusList(cardArrayObj);			
		battlePlayers[0].DrawCards(BattleCard.BattleCardList(battlePlayers[0], cardStatusList, true));

		if (nodeData.ContainsKey("enemy_hand_cards"))
		{
			cardArrayObj = (List<System.Object>)((Dictionary<string, object>)nodeData["enemy_hand_cards"])["cardarray"];
			cardStatusList = CardStatus.GetCardStatusList(cardArrayObj);			
			battlePlayers[1].DrawCards(BattleCard.BattleCardList(battlePlayers[1], cardStatusList, false));
		}

		battleFieldCanvas.Initialize(this);
		battleHandCardsCanvas.Initialize(this);
		battleUICanvas.Initialize(this);
		battleFieldCanvas.SetBG(battleBGI);
		battleTimeUI.BattleTime = battleStartTime;

		battleUICanvas.SetQuest(isQuest);
		battleUICanvas.SetReplay(isReplay);
		battleUICanvas.SetDebugMode(isDebugMode);
		foreach (BattlePlayer battlePlayer in battlePlayers)
		{
			battleFieldCanvas.SetPlayer(battlePlayer);
			battleHandCardsCanvas.SetPlayer(battlePlayer);
			battleUICanvas.SetPlayer(battlePlayer);
		}
		// Canvas raycasts are switched off while the canvases are filled and the act source
		// starts, and switched on again once setup is complete.
		battleFieldCanvas.CanvasRaycasterEnabled = false;

		if(isReplay) {
			StartCoroutine (ReplayActRun ());
		}else if(isBattleInstance) {
			BattleInstance.Instance.SetUp(nodeData);
		}else {
			SocketRestartProcessing();
		}
		ActManagerStart();

		isSetUp = true;
		Debug.Log("SetUp end");
		battleFieldCanvas.CanvasRaycasterEnabled = true;

	}

	/// <summary>
	/// Long-press preview of a card's skill. It is ignored while a target is being chosen or when
	/// no card is given.
	/// </summary>
	public void IActionBeginHoldCard(BattleCard battleCard)
	{
		if(selectMode != BattleFieldCanvas.SELECT_MODE.NONE) {
			return;
		}
		if(battleCard == null) {
			return;
		}
		battleUICanvas.ViewSkill (battleCard);
	}

	public void IActionEndHoldCard(BattleCard battleCard)
	{
		if(selectMode != BattleFieldCanvas.SELECT_MODE.NONE) {
			return;
		}
		battleUICanvas.ViewSkillClose ();
	}

	/// <summary>
	/// Long-press preview of an SP attack, ignored during target selection like the card preview.
	/// </summary>
	public void IActionBeginHoldSP(SPAttack sp)
	{
		if(selectMode != BattleFieldCanvas.SELECT_MODE.NONE) {
			return;
		}
		battleUICanvas.ViewSPAttack (sp);
	}

	public void IActionEndHoldSP(SPAttack sp)
	{
		if(selectMode != BattleFieldCanvas.SELECT_MODE.NONE) {
			return;
		}
		battleUICanvas.ViewSPAttackClose ();
	}

	/// <summary>
	/// Debug mode only, never in replays. It builds a menu whose labels and actions are paired by
	/// list position. A job card offers close and a debug retire. Any other card offers close, a
	/// debug trash, and a toggle that flips isDebugSpeedStop and sends the new state as 1 or 0.
	/// </summary>
	public void OpenDebugCard(BattleCard battleCard)
	{
		if (isReplay)
		{
			return;
		}

		if (isDebugMode)
		{
			List<string> menuArray = new List<string>();
			List<System.Action> actArray = new List<System.Action>();
			if (battleCard.isPlayer)
			{
				menuArray.Add("閉じる");
				actArray.Add(()=>{
				});
				menuArray.Add("サレンダー");
				actArray.Add(()=>{
					ActManagerInput(IDictionaryDebugRetire(battleCard.index), DebugCancel);
				});
			}
			else
			{
				menuArray.Add("閉じる");
				actArray.Add(()=>{
				});
				menuArray.Add("トラッシュ");
				actArray.Add(()=>{
					ActManagerInput(IDictionaryDebugTrash(battleCard.index), DebugCancel);
				});
				menuArray.Add(battleCard.isDebugSpeedStop ? "行動値再開" : "行動値停止");
				actArray.Add(()=>{
					battleCard.isDebugSpeedStop ^= true;
					ActManagerInput(IDictionaryDebugSpeed(battleCard.index, battleCard.isDebugSpeedStop ? 1 : 0), DebugCancel);
				});
			}
			battleUICanvas.DebugWindow(battleCard, menuArray, actArray);
		}
	}

	/// <summary>
	/// A drag may start unless in a replay, in skip mode or choosing a target. Under a script only
	/// the card the script expects may be dragged.
	/// </summary>
	public bool IActionPutStartEnabled(BattleCard battleCard)
	{
		if (isReplay || isBattleSkip || selectMode != BattleFieldCanvas.SELECT_MODE.NONE) {
			return false;
		}
		if(battleScript.isObserve) {
			return battleScript.isEventPutCard(battleCard);
		}
		return true;
	}

	/// <summary>
	/// Returns whether the card can be put and, through battlePositions, the free slots 1 to 3.
	/// Energy may be up to 0.4 below the cost, so energy 2.7 allows a cost 3 card and 2.5 does not.
	/// A slot counts as free when no field card sits there, ignoring field cards that a queued
	/// trash act will remove. Example: field cards in slots 1 and 3, with the one in 3 queued for
	/// trash, give slots 2 and 3.
	/// </summary>
	public bool IActionPutEnabled(BattleCard battleCard, out List<int> battlePositions)
	{
		BattlePlayer player = battlePlayers[0];
		battlePositions = new List<int>();
		if (isReplay || isBattleSkip || selectMode != BattleFieldCanvas.SELECT_MODE.NONE) {
			return false;
		}
		if(3 <= player.fieldCards.Count) {
			return false;
		}
		if(player.energy_f + 0.4f < battleCard.Cost) {
			return false;
		}

		// Under a script only the scripted slot is offered, and the trash check is skipped.
		if(battleScript.isObserve) {
			int eventPos = battleScript.getEventPutPosition();
			battlePositions.Add(eventPos);
			return true;
		}

		// トラッシュ
		List<int> trashCardIndexs = new List<int>();
		foreach(Dictionary<string, object> oActDic in oActList) {
			if(oActDic.ContainsKey("trash")) {
				trashCardIndexs.Add((int)(long)oActDic["trash"]);
			}
		}

		List<BattleCard> remainingFieldCards = new List<BattleCard>();
		foreach (BattleCard fieldCard in player.fieldCards) {
			bool isTrash = false;
			foreach(int trashIndex in trashCardIndexs) {
				if(fieldCard.index == trashIndex) {
					isTrash = true;
					break;
				}
			}
			if(!isTrash) {
				remainingFieldCards.Add(fieldCard);
			}
		}

		for (int i = 1 ; i <= 3 ; i++) {
			bool hit = true;
			foreach (BattleCard fieldCard in remainingFieldCards) {
				if(fieldCard.battlePosition == i) {
					hit = false;
					break;
				}
			}
			if(hit) {
				battlePositions.Add(i);
			}
		}
		return true;
	}

	/// <summary>
	/// SP can be used only by this side's job card, once its recast count is 0, outside replays,
	/// skip mode and target selection, and under a script only for the scripted SP.
	/// </summary>
	public bool IActionSPEnabled(BattlePlayer player, SPAttack sp)
	{
		if (isReplay || isBattleSkip || selectMode != BattleFieldCanvas.SELECT_MODE.NONE) {
			return false;
		}
		if(!player.jobCard.isThisSide) {
			return false;
		}
		if(player.jobCard.spRecastTime > 0) {
			return false;
		}
		if(battleScript.isObserve) {
			return battleScript.isEventUseSP(sp);
		}
		return true;
	}

	/// <summary>
	/// Previews the energy the dragged card would spend.
	/// </summary>
	public void IActionPutStart(BattleCard battleCard)
	{
		battleHandCardsCanvas.ViewUseEnergy(battleCard.isThisSide, battleCard.Cost);
	}

	/// <summary>
	/// While dragging over a slot the put marker follows it, and leaving all slots clears the
	/// marker.
	/// </summary>
	public void IActionPutSelect(bool isPutDrag, BattleCard battleCard, int position)
	{
		if(isPutDrag) {
			battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.START, battleCard.isThisSide, position);
		}
		else {
			battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.END, false, 0);
		}
	}

	/// <summary>
	/// If the card's first skill needs a chosen target and at least one target exists, this enters
	/// PUT_SKILL and waits for IActionSelect. Otherwise it reserves the slot and sends the put with
	/// target 0, and PutReserveCancel undoes the reservation if the input is cancelled.
	/// </summary>
	public void IActionPutCard(BattleCard battleCard, int position)
	{
		List<BattleCard> battleCards;
		bool existTarget = battleCard.player.GetSelectSkillTargets(battleCard.skillList, out battleCards);
		BattleHandCardUI handCardUI = battleCard.battleCardObject.GetComponent<BattleHandCardUI>();

		selectMode = BattleFieldCanvas.SELECT_MODE.NONE;
		if(existTarget && 0 < battleCards.Count) {
			selectMode = BattleFieldCanvas.SELECT_MODE.PUT_SKILL;
			// Targets are recomputed on each refresh rather than stored, so the highlights follow
			// acts that play during the selection.
			funcGetTargets = () => {
				List<BattleCard> skillTargets;
				battleCard.player.GetSelectSkillTargets(battleCard.skillList, out skillTargets);
				return skillTargets;
			};
			RefreshActive();
			selectPutCard = battleCard;
			selectPutCardPos = position;
			handCardUI.PutSelectHoldStart(position);
			battleUICanvas.ViewSkill(battleCard);
			battleUICanvas.ViewPutSelectMessage(true);
		}
		else {
			handCardUI.PutReserve(position);
			battleHandCardsCanvas.ViewUseEnergy(true, 0);
			battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.END, false, 0);
			ActManagerInput(IDictionaryPut(battleCard.index, position, 0), handCardUI.PutReserveCancel);

			battleScript.EventPutCard(battleCard);
		}
	}

	public void IActionPutCancel()
	{
		battleHandCardsCanvas.ViewUseEnergy(true, 0);
		battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.END, false, 0);
	}

	/// <summary>
	/// Enters SP_SKILL, hands the caller the same target function that RefreshActive uses, and
	/// lights the current targets.
	/// </summary>
	public void IActionSPStart(BattlePlayer player, SPAttack sp, out System.Func<List<BattleCard>> GetTargets)
	{
		funcGetTargets = () => {
			List<BattleCard> skillTargets;
			player.GetSelectSPTargets(sp, out skillTargets);
			return skillTargets;
		};
		GetTargets = funcGetTargets;
		isRefreshActiveSPSelectTargets = false;
		selectMode = BattleFieldCanvas.SELECT_MODE.SP_SKILL;
		RefreshActive();
	}

	/// <summary>
	/// For an SP with a selectable target kind, highlights only the hovered card. Otherwise it
	/// shows the start effect over every affected card and sets the flag so later refreshes redraw
	/// it. Releasing clears the effects.
	/// </summary>
	public void IActionSPSelect(BattlePlayer player, SPAttack sp, bool isSelect, BattleCard targetCard)
	{
		isRefreshActiveSPSelectTargets = false;
		if(isSelect) {
			List<BattleCard> battleCards;
			if(player.GetSelectSPTargets(sp, out battleCards)) {
				battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.SELECT, new List<BattleCard>{targetCard});
			}
			else {
				isRefreshActiveSPSelectTargets = true;
				battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.START, battleCards);
			}

		}
		else {
			battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.END, null);
		}
	}

	/// <summary>
	/// Sends the SP with the chosen card's index, so a target card must be given. Leaving SP_SKILL
	/// and refreshing then restores the normal hand highlighting.
	/// </summary>
	public void IActionSPAttack(BattlePlayer player, SPAttack sp, BattleCard targetCard)
	{
		UseSPReserve();
		ActManagerInput (IDictionarySP(sp.spId, targetCard.index), UseSPReserveCancel);

		battleScript.EventUseSP(sp);

		selectMode = BattleFieldCanvas.SELECT_MODE.NONE;
		RefreshActive();
	}

	public void IActionSPCancel()
	{
		selectMode = BattleFieldCanvas.SELECT_MODE.NONE;
		battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.END, null);
		RefreshActive();
	}

	/// <summary>
	/// Ends PUT_SKILL selection, and selectPutCard must have been set by IActionPutCard. Clearing
	/// the mode before RefreshActive returns the hand to the normal energy rules. A pick sends the
	/// held put with the chosen target's index, and a cancel returns the card to the hand.
	/// </summary>
	public void IActionSelect(BattleFieldCanvas.SELECT_MODE mode, bool isSelect, BattleCard target)
	{
		selectMode = BattleFieldCanvas.SELECT_MODE.NONE;
		BattleHandCardUI handCardUI = selectPutCard.battleCardObject.GetComponent<BattleHandCardUI>();
		RefreshActive();

		battleHandCardsCanvas.ViewUseEnergy(true, 0);
		battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.END, false, 0);
		battleUICanvas.ViewSkillClose();
		if(isSelect) {
			if(mode == BattleFieldCanvas.SELECT_MODE.PUT_SKILL) {
				handCardUI.PutSelectHoldEnd();
				handCardUI.PutReserve(selectPutCardPos);
				ActManagerInput (IDictionaryPut(selectPutCard.index, selectPutCardPos, target.index), handCardUI.PutReserveCancel);
				battleScript.EventPutCard(selectPutCard);
			}
		}
		else {
			if(mode == BattleFieldCanvas.SELECT_MODE.PUT_SKILL) {
				handCardUI.PutSelectHoldCancel();
			}
		}
		battleUICanvas.ViewPutSelectMessage(false);
	}

	/// <summary>
	/// Clears the SP selection effects when an SP act starts playing.
	/// </summary>
	private void UseSPStart()
	{
		battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.END, null);
	}
	private void UseSPReserve()
	{

	}

	/// <summary>
	/// Undo for a cancelled SP input: clears the SP effects.
	/// </summary>
	private void UseSPReserveCancel()
	{
		battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.END, null);
	}

	/// <summary>
	/// Opens the stamp panel only in non-quest battles after the opening has played, and only from
	/// this side's job card.
	/// </summary>
	public void IActionPlayerTap(BattlePlayer player)
	{
		if (isReplay || isBattleSkip || selectMode != BattleFieldCanvas.SELECT_MODE.NONE) {
			return;
		}
		if(isQuest || !isBattleStart) {
			return;
		}
		if(!player.jobCard.isThisSide) {
			return;
		}
		battleUICanvas.StampUI(player);
	}

	/// <summary>
	/// Sends a stamp input, and its cancel action does nothing.
	/// </summary>
	public void IActionStamp(BattlePlayer player, int no, int group)
	{

		ActManagerInput (IDictionaryStamp (no, group), StampCancel);
	}

	private void StampCancel()
	{

	}



	/// <summary>
	/// Sends a retire input, and its cancel action does nothing.
	/// </summary>
	public void IActionQuestRetire()
	{

		ActManagerInput (IDictionaryRetire (), RetireCancel);
	}

	private void RetireCancel()
	{

	}

	/// <summary>
	/// Has effect only in replays. The run loop sees the flag on its next pass and leaves the
	/// scene.
	/// </summary>
	public void IActionReplayQuit() { 
		if (isReplay) {
			isReplayQuit = true;
		}
	}

	private void DebugCancel()
	{

	}

	/// <summary>
	/// Calling with the current state does nothing. Pausing suspends effects and pauses the running
	/// tweens with id 0, remembering them so that resuming restarts exactly those.
	/// </summary>
	public void IActionBattleStop(bool isStop) {
		if(isBattleStop == isStop) {
			return;
		}

		isBattleStop = isStop;
		BattleWait.isPause = isBattleStop;

		if(isBattleStop) {

			EffectController.Instance.SuspendEffect(null);

			stopTweenList = new List<AbstractGoTween> {};
			List<AbstractGoTween> tweens = Go.tweensWithId(0);
			if (tweens != null) {
				foreach (AbstractGoTween tween1 in tweens) {
					if(tween1.state == GoTweenState.Running) {
						tween1.pause();
						stopTweenList.Add(tween1);
					}
				}
			}
		}else {

			EffectController.Instance.ResumeEffect(null);

			if(stopTweenList != null) {
				foreach (AbstractGoTween tween1 in stopTweenList) {
					tween1.play();
				}
			}
		}


	}

	/// <summary>
	/// Read by the run loop on every pass, and used only when above 1.
	/// </summary>
	public void IActionReplaySpeed(float speed) {
		replaySpeed = speed;
	}

	/// <summary>
	/// Applies one speed to BattleWait, effects and the running tweens with id 0. Tweens started
	/// after this call are not rescaled here.
	/// </summary>
	private void SetBattleSpeed(float speed) {
		BattleWait.timeScale = speed;
		EffectController.Instance.RateSpeed (speed, null);
		List<AbstractGoTween> tweens = Go.tweensWithId(0);
		if (tweens != null) {
			foreach (AbstractGoTween tween1 in tweens) {
				if(tween1.state == GoTweenState.Running) {
					tween1.timeScale = speed;
				}
			}
		}
	}

	/// <summary>
	/// Waits for the longer of the put and draw animations. Outside skip mode it then shows the
	/// enemy message and plays the enemy SE, each picked by a 1-based number where a table value of
	/// "0" means none. Like every act coroutine, it ends by refreshing highlights and removing the
	/// act from both lists, which frees its cards for GetNextAct.
	/// </summary>
	private IEnumerator ActPutCard(Dictionary<string, object> actDic, BattlePlayer player, BattleCard putCard, BattleCard drawCard, int message, int se)
	{
		Debug.Log("put:"+putCard.index);
		if(isDebugMode) {
			BattleLogUI.AddLog(String.Format("[{0}][{1}]配置[{2}]", battleTimeUI.BattleTimeString, player.jobCard.name, putCard.name));
		}

		float PutTime = 0;
		float DrawTime = 0;
		int deckNum = player.deckNum;
		PutTime = battleFieldCanvas.ViewPutCard(isBattleSkip, player, putCard);
		if(drawCard != null) {
			DrawTime = battleHandCardsCanvas.ViewDrawCard(isBattleSkip, player, drawCard);
		}
		float time = Math.Max(PutTime, DrawTime);
		yield return new BattleWait(time);
		if(!isBattleSkip) {
			BattlePlayer enemyPlayer = battlePlayers[1];
			if(0 < message) {
				if (enemyPlayer.enemyData.messageArray [message - 1] != "0") {
					battleUICanvas.ViewMessage (putCard, enemyPlayer.enemyData.messageArray [message - 1]);
				}
			}
			if(0 < se) {
				if (enemyPlayer.enemyData.seArray [se - 1] != "0") {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (enemyPlayer.enemyData.seArray [se - 1], 0f, false);
				}
			}
		}

		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	/// <summary>
	/// Updates this side's deck counter. The damage animation plays only when the deck count is 0.
	/// </summary>
	private IEnumerator ActDeckDamage(Dictionary<string, object> actDic, BattlePlayer player)
	{

		Debug.Log("deck:"+player.jobCard.index);

		int deckNum = player.deckNum;
		if(player.isThisSide) {
			battleUICanvas.ViewMainPlayerDeckCount(deckNum);
		}

		if(player.deckNum == 0) {
			float time = battleFieldCanvas.ViewDeckDamage(isBattleSkip, player);
			yield return new BattleWait(time);
		}

		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	/// <summary>
	/// The attack animation's returned duration sets the wait before the act is released.
	/// </summary>
	private IEnumerator ActAttack(Dictionary<string, object> actDic, BattleCard atkCard, BattleCard defCard, List<BattleCard> targetCards)
	{
		Debug.Log("attack:"+atkCard.index+" def:"+defCard.index);
		if(isDebugMode) {
			BattleLogUI.AddLog(String.Format("[{0}][{1}]攻撃[{2}({3})]>[{4}({5})]", battleTimeUI.BattleTimeString, atkCard.player.jobCard.name, atkCard.name, atkCard.actValue, defCard.name, defCard.actValue));
		}

		float time = battleFieldCanvas.ViewAttack(isBattleSkip, atkCard, defCard);
		yield return new BattleWait(time);
		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	/// <summary>
	/// The used skill is added to the UI list only outside skip mode. The debug log lists every
	/// affected card with its value.
	/// </summary>
	private IEnumerator ActSkill(Dictionary<string, object> actDic, BattleCard useCard, Skill useSkill, List<BattleCard> cardArray)
	{
		Debug.Log("skill:"+useCard.index+" :"+useSkill.name);
		if(isDebugMode) {
			string debugText = String.Empty;
			foreach(BattleCard targetCard in cardArray) {
				debugText += String.Format("[{0}({1})]", targetCard.name, targetCard.actValue);
			}
			BattleLogUI.AddLog(String.Format("[{0}][{1}]{2}[{3}]>{4}]",battleTimeUI.BattleTimeString, useCard.player.jobCard.name, useSkill.name, useCard.name, debugText));
		}

		float time = battleFieldCanvas.ViewSkill(isBattleSkip, useCard, useSkill, cardArray);
		if(!isBattleSkip) {
			battleUICanvas.AddUseSkill(useSkill);
		}
		yield return new BattleWait(time);
		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);

	}

	/// <summary>
	/// Redraws the numbers of the affected cards, then holds the act for a BattleWait of 0.3.
	/// </summary>
	private IEnumerator ActSubSkill(Dictionary<string, object> actDic, List<BattleCard> cardArray)
	{
		Debug.Log("SubSkill");
		foreach(BattleCard card in cardArray) {
			battleFieldCanvas.ViewCardNumber(card, 0f);
		}
		yield return new BattleWait(0.3f);
		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	/// <summary>
	/// Redraws the numbers of the affected cards, then holds the act for a BattleWait of 0.3.
	/// </summary>
	private IEnumerator ActCountSkill(Dictionary<string, object> actDic, List<BattleCard> cardArray)
	{
		foreach(BattleCard card in cardArray) {
			battleFieldCanvas.ViewCardNumber(card, 0f);
		}
		yield return new BattleWait(0.3f);
		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	/// <summary>
	/// The SP animation's returned duration sets the wait before the act is released.
	/// </summary>
	private IEnumerator ActSPAttack(Dictionary<string, object> actDic, BattlePlayer usePlayer, SPAttack useSp)
	{
		Debug.Log("sp:"+useSp.name);
		float time = battleFieldCanvas.ViewSPAttack(isBattleSkip, usePlayer, useSp);
		yield return new BattleWait(time);
		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	/// <summary>
	/// The timer only moves down. With 290 shown, a turn start giving 288 updates it, and a
	/// later-arriving 295 is ignored. The act finishes in the frame it starts.
	/// </summary>
	private IEnumerator ActTurnStart(Dictionary<string, object> actDic, BattlePlayer player, int battleTime)
	{
		battleFieldCanvas.ViewTurnStart(player);
		if(battleTimeUI.BattleTime > battleTime) {
			battleTimeUI.BattleTime = battleTime;
		}
		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
		yield break;
	}

	/// <summary>
	/// The move-to-trash animation's duration sets the wait. The lists were already updated when
	/// the act started.
	/// </summary>
	private IEnumerator ActTrash(Dictionary<string, object> actDic, BattlePlayer player, BattleCard trashCard)
	{
		Debug.Log("trash:"+trashCard.index);
		if(isDebugMode) {
			BattleLogUI.AddLog(String.Format("[{0}][{1}]トラッシュ[{2}]", battleTimeUI.BattleTimeString, player.jobCard.name, trashCard.name));
		}
		float time = battleFieldCanvas.ViewMoveTrash(isBattleSkip, trashCard);
		yield return new BattleWait(time);
		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);

	}

	/// <summary>
	/// Shows the stamp, and the act is released after one frame.
	/// </summary>
	private IEnumerator ActStamp(Dictionary<string, object> actDic, BattlePlayer player, int no, int group)
	{
		Debug.Log("stamp");
		battleUICanvas.ViewStamp(player, no);
		yield return null;
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	/// <summary>
	/// Shows the enemy message picked by 1-based number, skipping table values of "0", and releases
	/// the act after one frame.
	/// </summary>
	private IEnumerator ActMessage(Dictionary<string, object> actDic, int message)
	{
		BattlePlayer enemyPlayer = battlePlayers[1];
		if(0 < message) {
			if (enemyPlayer.enemyData.messageArray [message - 1] != "0") {
				battleUICanvas.ViewMessage (enemyPlayer.jobCard, enemyPlayer.enemyData.messageArray [message - 1]);
			}
		}

		yield return null;
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}
	/// <summary>
	/// Plays the enemy SE picked by 1-based number outside skip mode, and releases the act after
	/// one frame.
	/// </summary>
	private IEnumerator ActSE(Dictionary<string, object> actDic, int se)
	{
		if(!isBattleSkip) {
			BattlePlayer enemyPlayer = battlePlayers[1];
			if(0 < se) {
				if (enemyPlayer.enemyData.seArray [se - 1] != "0") {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (enemyPlayer.enemyData.seArray [se - 1], 0f, false);
				}
			}
		}

		yield return null;
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	/// <summary>
	/// Starts the speed gauge update for the listed cards and releases the act in the same frame.
	/// </summary>
	private IEnumerator ActAEnd(Dictionary<string, object> actDic, List<BattleCard> cardArray)
	{
		battleFieldCanvas.ViewCardsSpeed(isBattleSkip, cardArray);

		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
		yield break;
	}

	/// <summary>
	/// Redraws the job card's number and releases the act in the same frame.
	/// </summary>
	private IEnumerator ActTurnEnd(Dictionary<string, object> actDic, BattlePlayer player)
	{

		battleFieldCanvas.ViewCardNumber(player.jobCard, 0f);

		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
		yield break;
	}

	/// <summary>
	/// Plays the time-up effect first. If the enemy has data, it then shows the enemy's win or lose
	/// message and SE, waiting 2 if either played. Next come the result effect and BGM for win,
	/// lose or draw, and a final wait of 1. Removing the act last is what lets the run loop see an
	/// empty queue and leave the scene.
	/// </summary>
	private IEnumerator ActBattleEnd(Dictionary<string, object> actDic, int win, bool isTimeUp)
	{
		Debug.Log("battle_end");
		if(isDebugMode) {
			string debugText = String.Empty;
			if(isTimeUp) {
				debugText += "タイムアップ ";
			}
			if(win == 1) {
				debugText += "勝ち";
			}
			else if(win == 2) {
				debugText += "負け";
			}
			else {
				debugText += "引き分け";
			}
			BattleLogUI.AddLog(String.Format("[{0}]{1}", battleTimeUI.BattleTimeString, debugText));
		}

		if(isTimeUp) {
			battleTimeUI.BattleTime = 0f;

			EffectController.Instance.PlayEffect ("effect905", BattleWait.timeScale , 0f, battleFieldCanvas.MainRect.position);

		yield return new BattleWait(EffectController.Instance.EffectTime ("effect905"));

		}

		BattlePlayer enemyPlayer = battlePlayers[1];

		if(enemyPlayer.enemyData != null) {
		    bool isMessageSEWait = false;
			if(win == 1) {
				if(enemyPlayer.enemyData.winMessage != "0") {
				    isMessageSEWait = true;
					battleUICanvas.ViewMessage(enemyPlayer.jobCard, enemyPlayer.enemyData.winMessage);
				}
				if(enemyPlayer.enemyData.winSE != "0") {
				    isMessageSEWait = true;
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(enemyPlayer.enemyData.winSE, 0f, false);
				}
			}
			if(win == 2) {
				if(enemyPlayer.enemyData.loseMessage != "0") {
				    isMessageSEWait = true;
					battleUICanvas.ViewMessage(enemyPlayer.jobCard, enemyPlayer.enemyData.loseMessage);
				}
				if(enemyPlayer.enemyData.loseSE != "0") {
				    isMessageSEWait = true;
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(enemyPlayer.enemyData.loseSE, 0f, false);
				}
			}
			if (isMessageSEWait) {
				yield return new BattleWait(2f);
			}
		}

		if(win == 1) {

			EffectController.Instance.PlayEffect ("effect901", BattleWait.timeScale , 0f, battleFieldCanvas.MainRect.position);

			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("bgm009", 0f, false);
			yield return new BattleWait(EffectController.Instance.EffectTime ("effect901"));
		}
		else if(win == 2) {

			EffectController.Instance.PlayEffect ("effect902", BattleWait.timeScale , 0f, battleFieldCanvas.MainRect.position);

			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("bgm010", 0f, false);

			yield return new BattleWait(EffectController.Instance.EffectTime ("effect902"));
		}
		else {

			EffectController.Instance.PlayEffect ("effect903", BattleWait.timeScale , 0f, battleFieldCanvas.MainRect.position);

			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("bgm011", 0f, false);
			yield return new BattleWait(EffectController.Instance.EffectTime ("effect903"));
		}
		yield return new BattleWait(1f);
		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	/// <summary>
	/// Animates a debug draw and releases the act once the draw animation ends.
	/// </summary>
	private IEnumerator DebugDraw(Dictionary<string, object> actDic, BattlePlayer player, BattleCard drawCard)
	{
		Debug.Log("dev draw:"+drawCard.index);
		int deckNum = player.deckNum;
		float time = battleHandCardsCanvas.ViewDrawCard(isBattleSkip, player, drawCard);
		yield return new BattleWait(time);
		RefreshActive();
		PlayActList.Remove(actDic);
		oActList.Remove(actDic);
	}

	public void debugButtonOn()
	{

	}

	private void SetUpArena()
	{
		MBT1210Done();
	}

	/// <summary>
	/// Picks the request code from the replay type, asks for the battle by replay_id, then runs
	/// SetUp and loads the recorded acts. SetUp has already started the feeder, whose first wait
	/// comes before it reads the list filled here.
	/// </summary>
	private void SetUpReplay()
	{
		string code = string.Empty;
		if (SingletonMonoBehaviour<UserData>.Instance.replayType == ReplayType.Myself) {
			code = "rep1120";
		}
		else if (SingletonMonoBehaviour<UserData>.Instance.replayType == ReplayType.Others) {
			code = "rep1210";
		}
		Dictionary<string, object> nodeParam = new Dictionary<string, object>
		{
			{ "code", code },
			{ "replay_id", SingletonMonoBehaviour<UserData>.Instance.replayId }
		};
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{ "node_param", nodeParam }
		};
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect_GetAll(ConnectionCode.mbt1210, param, (string success) => {
			Dictionary<string, object> info = Json.Deserialize(success) as Dictionary<string, object>;
			Dictionary<string, object> nodeData = (Dictionary<string, object>)info["node_data"];
			SetUp(nodeData);
			List<System.Object> actarray = (List<System.Object>)nodeData["actarray"];
			SetReplayActArray(actarray);
		}, (string failure) => {
		});
	}

	/// <summary>
	/// Requests arcade or friend battle data for the current matching id and runs SetUp with the
	/// returned node_data.
	/// </summary>
	private void MBT1210Done()
	{
		Debug.Log("MBT1210 Done");
		Debug.Log("mid:" + SingletonMonoBehaviour<UserData>.Instance.MatchingID);
		Dictionary<string, object> nodeParam = new Dictionary<string, object>
		{
			{ "code", "mbt1210" },
			{ "mid", SingletonMonoBehaviour<UserData>.Instance.MatchingID }
		};
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{ "node_param", nodeParam }
		};
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect_GetAll(ConnectionCode.mbt1210, param, (string success) => {
			Dictionary<string, object> info = Json.Deserialize(success) as Dictionary<string, object>;
			Dictionary<string, object> nodeData = (Dictionary<string, object>)info["node_data"];
			SetUp(nodeData);
		}, (string failure) => {
		});
	}

	/// <summary>
	/// Requests the listed missing act numbers and queues the returned acts for CheckActList to
	/// place. The flag is cleared on failure too, so a later pass can request the gap again.
	/// </summary>
	private void MBT1270Done(List<System.Object> actNumList)
	{
		Debug.Log("MBT1270 Done");
		IsConnectMBT1270 = true;
		Dictionary<string, object> nodeParam = new Dictionary<string, object>
		{
			{ "code", "mbt1270" },
			{ "act_nums", actNumList }
		};
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{ "node_param", nodeParam }
		};
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect_GetAll(ConnectionCode.mbt1270, param, (string success) => {
			Dictionary<string, object> info = Json.Deserialize(success) as Dictionary<string, object>;
			Dictionary<string, object> nodeData = (Dictionary<string, object>)info["node_data"];
			List<System.Object> actArray = (List<System.Object>)nodeData["actarray"];
			for (int i = 0 ; i < actArray.Count ; i++) {
				Dictionary<string, object> actDic = (Dictionary<string, object>)actArray[i];
				Dictionary<string, object> oActDic = (Dictionary<string, object>)actDic["act"];
				ActManagerAdd(oActDic);
			}
			IsConnectMBT1270 = false;
		}, (string failure) => {
			IsConnectMBT1270 = false;
		});
	}

	/// <summary>
	/// An open that follows a cutoff switches to RECONNECT, removes the handlers, and asks Update
	/// to call ReConnectDone. The filter set up in Start later registers the handlers again.
	/// </summary>
	public void OnSocketOpen(SocketIO.SocketIOEvent e)
	{
		Debug.Log("[SocketIO] Open received: " + e.name + " " + e.data);
		if (Reconnectmode == ReConnectMode.CUTOFF) {
			Reconnectmode = ReConnectMode.RECONNECT;
			SocketOff();
			_ReconnectDoneStart = true;
		}
	}

	public void OnSocketError(SocketIO.SocketIOEvent e)
	{
		Debug.Log("[SocketIO] Error received: " + e.name + " " + e.data);
	}

	/// <summary>
	/// The first close seen in NORMAL marks a cutoff and clears Reboot, so the handlers are not
	/// registered again until the socket manager sets it once more.
	/// </summary>
	public void OnSocketClose(SocketIO.SocketIOEvent e)
	{
		Debug.Log("[SocketIO] Close received: " + e.name + " " + e.data);
		if (Reconnectmode == ReConnectMode.NORMAL) {
			Reconnectmode = ReConnectMode.CUTOFF;
			SocketManager.Instance.Reboot = false;
		}
	}

	/// <summary>
	/// Input results are applied even when the report has a nonzero error, but acts are queued only
	/// when error is 0.
	/// </summary>
	public void OnReceiveReport(SocketIO.SocketIOEvent e)
	{
		Debug.Log("[SocketIO] Update state confirmation: " + e.name + " " + e.data);
		Dictionary<string, object> report = Json.Deserialize(e.data.ToString()) as Dictionary<string, object>;
		List<System.Object> actArray = (List<System.Object>)report["actarray"];
		if (report.ContainsKey("input_array")) {
			List<System.Object> inputArray = (List<System.Object>)report["input_array"];
			ActManagerInputNum(inputArray);
		}
		int error = Convert.ToInt32(report["error"]);
		if (error != 0) {
			return;
		}
		for (int i = 0 ; i < actArray.Count ; i++) {
			Dictionary<string, object> actDic = (Dictionary<string, object>)actArray[i];
			Dictionary<string, object> oActDic = (Dictionary<string, object>)actDic["act"];
			ActManagerAdd(oActDic);
		}
	}

	public void OnConnectCheck(SocketIO.SocketIOEvent e)
	{
		Debug.Log("[SocketIO] Connect received: " + e.name + " " + e.data);
	}

	/// <summary>
	/// Sends one input for the current match, ignoring a repeat of the same dictionary object. The
	/// reply's input_num goes to the response callback, and a failure passes -1 so ActManagerInput
	/// cancels. A result of 12 leaves for the arcade scene with Battledata.SetUp set.
	/// </summary>
	public void MBT1220Done(Dictionary<string, object> input, System.Action<int> inputResponseAction)
	{
		if (_DicOR != null && _DicOR == input) {
			return;
		}
		_DicOR = input;
		Debug.Log("MBT1220 Done!!");
		Debug.Log("mid:" + SingletonMonoBehaviour<UserData>.Instance.MatchingID);
		Dictionary<string, object> nodeParam = new Dictionary<string, object>
		{
			{ "code", "mbt1220" },
			{ "mid", SingletonMonoBehaviour<UserData>.Instance.MatchingID },
			{ "input", input }
		};
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{ "node_param", nodeParam }
		};
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect_GetAll(ConnectionCode.mbt1220, param, (string success) => {
			Debug.Log(success);
			Dictionary<string, object> info = Json.Deserialize(success) as Dictionary<string, object>;
			Dictionary<string, object> nodeHead = (Dictionary<string, object>)info["node_head"];
			Dictionary<string, object> nodeData = (Dictionary<string, object>)info["node_data"];
			int result = Convert.ToInt32(nodeData["result"]);
			int inputNum = Convert.ToInt32(nodeData["input_num"]);
			inputResponseAction(inputNum);
			int battleType = Convert.ToInt32(nodeHead["battle_type"]);
			if (result == 12) {
				SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp = true;
				SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCADE, true);
			}
		}, (string failure) => {
			inputResponseAction(-1);
		});
	}

	public void RebuildBattleScene(int mode)
	{
		MBT1260Done(mode);
	}

	/// <summary>
	/// Restores a battle in progress. A result of 12 leaves for the arcade scene with SetUp and
	/// Stop set. Otherwise the mode picks the battle kind (12 and 22 multi, 31 and 32 arcade, 33
	/// and 34 friend), SetUp runs with init_data, and every act already played is queued so the run
	/// loop plays it again.
	/// </summary>
	private void MBT1260Done(int mode)
	{
		Debug.Log("MBT1260 Done!!");
		Dictionary<string, object> nodeParam = new Dictionary<string, object>
		{
			{ "code", "mbt1260" },
			{ "mid", SingletonMonoBehaviour<UserData>.Instance.MatchingID }
		};
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{ "node_param", nodeParam }
		};
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect_GetAll(ConnectionCode.mbt1260, param, (string success) => {
			SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
			Debug.Log(success);
			Dictionary<string, object> info = Json.Deserialize(success) as Dictionary<string, object>;
			Dictionary<string, object> nodeData = (Dictionary<string, object>)info["node_data"];
			int result = Convert.ToInt32(nodeData["result"]);
			if (result == 12) {
				SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp = true;
				SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop = true;
				SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCADE, true);
				return;
			}
			Dictionary<string, object> initData = (Dictionary<string, object>)nodeData["init_data"];
			switch (mode) {
			case 12:
			case 22:
				SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = Convert.ToInt32(nodeData["quest_id"]);
				SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = Convert.ToInt32(nodeData["challenge_id"]);
				if (mode == 12) {
					// Mode 12 finds the quest by id to restore the symbol and stage name, and mode
					// 22 takes the stage name from the matching challenge.
					foreach (QuestData questData in QUESTSTATUS.QuestDic.Values) {
						if (questData.QUEST_ID == SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID) {
							SingletonMonoBehaviour<UserData>.Instance.SelectedSymbolID = questData.SYMBOL_ID;
							SingletonMonoBehaviour<UserData>.Instance.StageName = questData.NAME;
							break;
						}
					}
				}
				else {
					SingletonMonoBehaviour<UserData>.Instance.StageName = CHALLENGEQUESTSTATUS.ChallengeQuest.Find((ChallengeQuestData x) => {
						return x.CHALLENGE_ID == SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID;
					}).NAME;
				}
				_IsMulti = true;
				SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.MULTI;
				SetUp(initData);
				break;
			case 31:
			case 32:
				_IsMulti = false;
				SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.ARCADE;
				SetUp(initData);
				break;
			case 33:
			case 34:
				_IsMulti = false;
				SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.FRIEND;
				SetUp(initData);
				break;
			}
			List<System.Object> actArray = (List<System.Object>)nodeData["actarray"];
			for (int i = 0 ; i < actArray.Count ; i++) {
				Dictionary<string, object> actDic = (Dictionary<string, object>)actArray[i];
				Dictionary<string, object> oActDic = (Dictionary<string, object>)actDic["act"];
				ActManagerAdd(oActDic);
			}
		}, (string failure) => {
		});
	}

    /// <summary>
    /// Model of one side: energy, deck count, job card, and the hand, field and trash lists that
    /// index lookups search.
    /// </summary>
    public class BattlePlayer
    {
		public bool					isThisSide;
        public int					playerNum;
        public int					group;
		public float				energy_f;
		public float				energy_up;
		public int					energySPreserve;
		public BattleCard			jobCard;
		public int					deckNum;
		public EnemyData			enemyData;
		public List<BattleCard>		trashCards = new List<BattleCard>();
		public List<BattleCard>		handCards = new List<BattleCard>();
		public List<BattleCard>		fieldCards = new List<BattleCard>();

		public BattlePlayer(int num, bool isThisSide)
		{
			this.isThisSide = isThisSide;
			playerNum = num;
			jobCard = new BattleCard(this);
		}

		/// <summary>
		/// Searches hand, field and trash, then the job card, returning the first card with the
		/// index or null.
		/// </summary>
		public BattleCard GetCardWithIndex(int cardIndex)
		{
			List<BattleCard> cards = new List<BattleCard> ();
			cards.AddRange(handCards);
			cards.AddRange(fieldCards);
			cards.AddRange(trashCards);
			cards.Add(jobCard);
			foreach(BattleCard card in cards) {
				if(card.index == cardIndex) {
					return card;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the match from the first player in array order that has the index, or null.
		/// </summary>
		public static BattleCard GetPlayersCardWithIndex(BattlePlayer[] players, int cardIndex)
		{
			foreach(BattlePlayer player in players) {
				BattleCard card = player.GetCardWithIndex(cardIndex);
				if(card != null) {
					return card;
				}
			}
			return null;
		}

		public void DrawCards(List<BattleCard> cards)
		{
			foreach(BattleCard card in cards) {
				DrawCard(card);
			}
		}

		/// <summary>
		/// Gives the card the lowest free hand position and inserts it so handCards stays ordered
		/// by position. Example: with positions 1, 2 and 4 held, the card gets 3 and is inserted at
		/// list index 2.
		/// </summary>
		public void DrawCard(BattleCard card)
		{
			int myPos = 1;
			foreach(BattleCard oCard in handCards) {
				if(myPos < oCard.handPosition) {
					break;
				}
				myPos++;
			}
			card.handPosition = myPos;
			handCards.Insert(myPos-1, card);
		}

		/// <summary>
		/// Position 0 marks the card as out of the hand for isHandCard.
		/// </summary>
		public void PutCard(BattleCard card)
		{
			card.handPosition = 0;
			handCards.Remove(card);
			fieldCards.Add(card);
		}

		/// <summary>
		/// Places a card straight on the field without it passing through the hand.
		/// </summary>
		public void SummonCard(BattleCard card)
		{
			card.handPosition = 0;
			fieldCards.Add(card);
		}

		/// <summary>
		/// Returns the first free slot, scanning from startPos and wrapping after 3, or 0 when all
		/// three are taken. Example: with startPos 2, slot 2 taken and slot 3 free gives 3, and
		/// with slots 2 and 3 taken the scan wraps to give 1.
		/// </summary>
		public int PutBattlePosition(int startPos = 1)
		{
			int result = 0;
			int tmpPos = startPos;
			for(int i=0; i<3; i++) {
				bool isPos = true;
				foreach(BattleCard card in fieldCards) {
					if(card.battlePosition == tmpPos) {
						isPos = false;
						break;
					}
				}
				if(isPos) {
					result = tmpPos;
					break;
				}
				tmpPos++;
				if(3 < tmpPos) {
					tmpPos = 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Looks only at the first skill. Candidates are every player's field cards and job cards,
		/// filtered by target kind and group, and only those passing SkillCon are kept. Returns
		/// true only for SELECT and SELECT_ENEMY, the kinds where the player must choose. Other
		/// kinds still fill the list for display, and no skills gives false and an empty list.
		/// </summary>
		public bool GetSelectSkillTargets(List<Skill> skills, out List<BattleCard> skillTargets)
		{
			BattlePlayer[] players = BattleMain._instance.battlePlayers;

			bool exist = false;
			Skill useSkill = null;
			skillTargets = new List<BattleCard>();

			List<BattleCard> oFieldCards = new List<BattleCard> ();
			foreach (BattlePlayer player in players) {
				oFieldCards.AddRange(player.fieldCards);
				oFieldCards.Add (player.jobCard);
			}
				
			List<BattleCard> targetCards = new List<BattleCard>();
			if(0 < skills.Count) {
				useSkill = skills[0];
			}

			if (useSkill != null) {
				switch (useSkill.target) {
				case SKILL_TARGET.SELF:
					break;
				case SKILL_TARGET.SELECT:
					exist = true;
					foreach (BattleCard btCard in oFieldCards) {
						// isPlayer marks job cards, so this kind offers only same-group field
						// cards.
						if (group == btCard.player.group && !btCard.isPlayer) {
							targetCards.Add (btCard);
						}
					}
					break;
				case SKILL_TARGET.SELECT_ENEMY:
					exist = true;
					foreach (BattleCard btCard in oFieldCards) {
						if (group != btCard.player.group && !btCard.isPlayer) {
							targetCards.Add (btCard);
						}
					}
					break;
				case SKILL_TARGET.ENEMY_R1:
				case SKILL_TARGET.ENEMY:
					break;
				case SKILL_TARGET.ENEMY_AD:
					break;
				case SKILL_TARGET.FRIEND_ALL:
					foreach (BattleCard btCard in oFieldCards) {
						if (group == btCard.player.group && !btCard.isPlayer) {
							targetCards.Add (btCard);
						}
					}
					break;
				case SKILL_TARGET.ENEMY_ALL:
					foreach (BattleCard btCard in oFieldCards) {
						if (group != btCard.player.group && !btCard.isPlayer) {
							targetCards.Add (btCard);
						}
					}
					break;
				case SKILL_TARGET.NEW_CARD:
				case SKILL_TARGET.NEW_CARD_R1:
				case SKILL_TARGET.NEW_CARD_R2:
					break;
				case SKILL_TARGET.PLAYER:
					// PLAYER offers only this player's own job card.
					targetCards.Add(jobCard);
					break;
				case SKILL_TARGET.PLAYER_FRIEND_ALL:
					foreach (BattleCard btCard in oFieldCards) {
						if (group == btCard.player.group) {
							targetCards.Add (btCard);
						}
					}
					break;
				case SKILL_TARGET.ENEMY_PLAYER:
					foreach (BattleCard btCard in oFieldCards) {
						if (group != btCard.player.group && btCard.isPlayer) {
							targetCards.Add (btCard);
						}
					}
					break;
				case SKILL_TARGET.ENEMY_PLAYER_ENEMY_ALL:
					foreach (BattleCard btCard in oFieldCards) {
						if (group != btCard.player.group) {
							targetCards.Add (btCard);
						}
					}
					break;
				}

				foreach(BattleCard btCard in targetCards)
				{
					if(btCard.SkillCon(useSkill)) {
						skillTargets.Add(btCard);
					}
				}
			}
			return exist;
		}

		/// <summary>
		/// An SP's targets follow the same rules as the first skill in its skill list.
		/// </summary>
		public bool GetSelectSPTargets(SPAttack useSp, out List<BattleCard> spTargets)
		{
			return GetSelectSkillTargets(useSp.skillList, out spTargets);
		}

    }

	/// <summary>
	/// A card or a job card. Base stats come from CardStatus, while effective attack and max HP are
	/// recomputed from effectSkillList on every read.
	/// </summary>
	public class BattleCard
	{

		public BattlePlayer			player;
		public GameObject			battleCardObject;

		private CardStatus			cardStatus;

		public int					idNum;
		public int					sp;
		public int					spMax;
		public int					actSpeedMax	= 1;
		public string				name;
		public string				imageName;
		public string				vsImageName;
		public SPAttack				spAttack1;
		public int					spRecastTime;
		public bool					isThisSide;
		public int					index;
		public int					actSpeed;
		public bool					isPlayer;
		public int					handPosition;
		/// <summary>
		/// 0 when not on the field, 1 to 3 for field slots, and 11 for job cards.
		/// </summary>
		public int					battlePosition;
		public int					actValue;
		private int					_atk;
		private int					_HP;
		private int					_HPMax;
		public int					charge;
		private int					_cost;
		public List<Skill>			skillList;
		public List<Skill>			effectSkillList;
		public bool					isDebugSpeedStop;

		/// <summary>
		/// A blank status, used for job cards and for cards known only by index.
		/// </summary>
		public BattleCard(BattlePlayer _player) : this(_player, new CardStatus()) {}

		public BattleCard(BattlePlayer _player, CardStatus status)
		{
			player = _player;
			isThisSide = _player.isThisSide;
			index = status.index;
			cardStatus = status;
			name = cardStatus.name;
			_atk = cardStatus.atk;
			_HP = cardStatus.def;
			_HPMax =cardStatus.def;
			charge = cardStatus.charge; 
			_cost = cardStatus.cost;
			skillList = cardStatus.skillList;
			battlePosition = 0;
			effectSkillList = new List<Skill> ();
		}

		/// <summary>
		/// Adds STATUS_UP and subtracts STATUS_DOWN first parameters, clamping after each effect so
		/// attack stays at least 1. Example: base 3 with a down of 5 gives -2 and Atk 1. Because
		/// the clamp sits inside the loop, order matters, and down 5 then up 2 on base 3 gives Atk
		/// 3.
		/// </summary>
		public int AddAtk
		{
			get {
				int addAtk = 0;
				foreach(Skill skill in effectSkillList) {
					if(skill.effect == SKILL_EFFECT.STATUS_UP) {
						addAtk += skill.EffP1;
					}
					if(skill.effect == SKILL_EFFECT.STATUS_DOWN) {
						addAtk -= skill.EffP1;
					}
					if((_atk + addAtk) < 1) {
						addAtk = 1 - _atk;
					}
				}
				return addAtk;
			}
		}

		public int Atk
		{
			get {return this._atk + AddAtk; }
			set { this._atk = value; }
		}

		/// <summary>
		/// Works like AddAtk with second parameters and the same clamp to at least 1. An HPM_MOV
		/// effect sets the bonus so that max HP equals its first parameter, discarding earlier
		/// entries, while later ups and downs still add to it.
		/// </summary>
		public int AddHP
		{
			get {
				int addHP = 0;
				foreach(Skill skill in effectSkillList) {
					if(skill.effect == SKILL_EFFECT.STATUS_UP) {
						addHP += skill.EffP2;
					}
					if(skill.effect == SKILL_EFFECT.STATUS_DOWN) {
						addHP -= skill.EffP2;
					}
					if(skill.effect == SKILL_EFFECT.HPM_MOV) {
						addHP = skill.EffP1 - _HPMax;
					}
					if((_HPMax + addHP) < 1) {
						addHP = 1 - _HPMax;
					}
				}
				return addHP;
			}
		}

		/// <summary>
		/// The setter clamps to the effective HPMax, and the getter returns the stored value as is.
		/// A later drop in HPMax therefore does not lower HP until HP is set again.
		/// </summary>
		public int HP
		{
			get {return this._HP; }
			set { this._HP = value; 
				if(_HP > HPMax) {
					_HP = HPMax;
				}
			}
		}

		public int HPMax
		{
			get {return this._HPMax + AddHP; }
		}

		public int AddCost
		{
			get {
				int addCost = 0;
				return addCost;
			}
		}


		public int Cost
		{
			get {return this._cost + AddCost; }
		}

		/// <summary>
		/// The card can act once its action counter reaches its maximum, which defaults to 1.
		/// </summary>
		public bool isAct
		{
			get {
				bool result = false;
				if(actSpeed >= actSpeedMax) {
					result = true;
				}
				return result;
			}
		}

		/// <summary>
		/// Hand positions start at 1, so any positive value means the card is in the hand.
		/// </summary>
		public bool isHandCard
		{
			get {
				bool result = false;
				if(0 < handPosition) {
					result = true;
				}
				return result;
			}
		}

		public bool IsSkillCancel
		{
			get {
				foreach (Skill skill in effectSkillList) {
					switch(skill.effect) {
						case SKILL_EFFECT.CANCEL: return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Replacing the status resets index, name, base stats, cost and skills. Effects, positions
		/// and speed are left unchanged.
		/// </summary>
		public CardStatus CardStatus
		{
			get { return cardStatus; }
			set { cardStatus = value;
				index = cardStatus.index;
				name = cardStatus.name;
				_atk = cardStatus.atk;
				_HP = cardStatus.def;
				_HPMax =cardStatus.def;
				charge = cardStatus.charge; 
				_cost = cardStatus.cost;
				skillList = cardStatus.skillList;
			}
		}

		public static List<BattleCard> BattleCardList(BattlePlayer player, List<CardStatus> cardList, bool isThisSide)
		{
			List<BattleCard> btCardList = new List<BattleCard>();
			foreach(CardStatus status in cardList) {
				BattleCard btCard = new BattleCard(player, status);
				btCardList.Add(btCard);
			}
			return btCardList;
		}

		/// <summary>
		/// Sets up a job card for a player. player.jobCard is this card here, so the VS image name
		/// uses the job id stored just above it.
		/// </summary>
		public void SetPlayer(int jobId, int hp, string name = "no name")
		{
			isPlayer = true;
			this._atk = 0;
			this._HP = hp;
			this._HPMax = hp;
			this.charge = 0;
			this._cost = 0;
			this.battlePosition = 11;
			this.sp = 0;
			this.spMax = 40;

			JobData jobData = JOBSTATUS.JobDic [jobId];
			this.idNum = jobId;
			this.name = name;
			this.imageName = jobData.IMAGE;
			this.vsImageName = "job_im_vs"+player.jobCard.idNum;

			this.spAttack1 = new SPAttack(jobData.SP_ID_1);
		}

		/// <summary>
		/// Sets up a job card for a monster and stores its enemy data on the owning player, where
		/// the message, SE and battle-end code read it.
		/// </summary>
		public void SetMonster(int enemyId, int hp)
		{
			isPlayer = true;
			this._atk = 0;
			this._HP = hp;
			this._HPMax = hp;
			this.charge = 0;
			this._cost = 0;
			this.battlePosition = 11;
			this.sp = 0;
			this.spMax = 40;

			EnemyData enemyData = BattleEnemy.EnemyDic [enemyId];
			this.idNum = enemyId;
			this.name = enemyData.name;
			this.imageName = enemyData.image;
			this.vsImageName = enemyData.vs_image;

			if(0 < enemyData.sp1) {
				this.spAttack1 = new SPAttack(enemyData.sp1);
			}
			player.enemyData = enemyData;
		}

		/// <summary>
		/// Returns the given player's field card in the same slot as this card, the last one if
		/// several match, and that player's job card otherwise.
		/// </summary>
		public BattleCard GetAttackCard(BattlePlayer player)
		{
			BattleCard atCard = null;
			foreach (BattleCard battleCard in player.fieldCards) {
				if(this.battlePosition == battleCard.battlePosition) {
					atCard = battleCard;
				}
			}
			if(atCard == null) {
				atCard = player.jobCard;
			}
			return atCard;
		}
			
		/// <summary>
		/// For ALIVE effects, a second copy of the same skill from the same user index is refused
		/// and the method returns false. A CANCEL effect clears every other effect and keeps only
		/// itself, and other kinds are simply appended.
		/// </summary>
		public bool AddEffectSkill(int index, Skill addSkill)
		{
			if(addSkill.continuation == SKILL_CONTINUE.ALIVE) {
				foreach(Skill skill in effectSkillList) {
					if(skill.skillId == addSkill.skillId && skill.userIndex == index) {
						return false;
					}
				}
			}
			addSkill.userIndex = index;
			effectSkillList.Add(addSkill);
			switch(addSkill.effect) {
			case SKILL_EFFECT.HPM_MOV:
			case SKILL_EFFECT.STATUS_UP:
			case SKILL_EFFECT.STATUS_DOWN:
			case SKILL_EFFECT.SPEED_STOP:
				break;
			case SKILL_EFFECT.ENERGY_STOP:
				break;
			case SKILL_EFFECT.SKILL_DUP:
				break;
			case SKILL_EFFECT.COUNTER_DOWN:
				break;
			case SKILL_EFFECT.CANCEL:
				effectSkillList.Clear();
				effectSkillList.Add(addSkill);
				break;
			case SKILL_EFFECT.SHIELD:
				break;
			}
			return true;
		}

		/// <summary>
		/// Both conditions must hold, and NONE or any kind not listed passes. UPPER_HPM passes when
		/// conP is at most the effective max HP, so conP 5 passes at max HP 5. NON_DAMAGED compares
		/// the stored HP with the effective max HP.
		/// </summary>
		public bool SkillCon(Skill useSkill)
		{
			bool[] result = new bool[2];

			for(int i=0; i<2; i++) {
				SKILL_CON con;
				if(i == 0) {
					con = useSkill.con1;
				}
				else {
					con = useSkill.con2;
				}
				switch(con) {
				case SKILL_CON.UPPER_HPM:
					if(useSkill.conP <= this.HPMax) {
						result[i] = true;
					}
					break;
				case SKILL_CON.NON_DAMAGED:
					if(this.HPMax == this._HP) {
						result[i] = true;
					}
					break;
				case SKILL_CON.NONE:
				default:
					result[i] = true;
					break;
				}
				if(!result[i]) {
					return false;
				}
			}

			return true;
		}

	}

	/// <summary>
	/// Lightweight key GetNextAct uses to decide whether two acts touch the same card or slot.
	/// </summary>
	private class ActCard
	{
		public int	index;
		public int  pos;
		public bool isThisSide;

		/// <summary>
		/// The side comes first from the player, but a card found by index overrides both slot and
		/// side. An unknown index keeps slot 0, so it clashes only by index.
		/// </summary>
		public ActCard(int newIndex, BattlePlayer player = null)
		{
			index = newIndex;
			if(player != null) {
				isThisSide = player.isThisSide;
			}
			BattleCard card = BattleMain.BattlePlayer.GetPlayersCardWithIndex(BattleMain._instance.battlePlayers, newIndex);
			if(card != null) {
				pos = card.battlePosition;
				isThisSide = card.isThisSide;
			}
		}
	}

    /// <summary>
    /// Record for one sent input: either the cancel callback waiting for a server result, or a mark
    /// that the result already asked to cancel.
    /// </summary>
    private class ActInput
    {
        public bool isCancel;
        public System.Action cancelAction;
    }
}
