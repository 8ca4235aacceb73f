/*
 * Runs a whole local battle as a fixed-step simulation and reports every change as an act. SetUp
 * builds players, cards and decks from node_data. ActRun turns elapsed time into whole turns, each
 * played by PlayTurn player by player in list order. ActManagerInput only checks and queues input,
 * which is applied at that player's next turn. All state (players, queue, counters, seeded random)
 * lives in the singleton and is rebuilt by each SetUp. Every act is logged in BattleActarray and
 * passed to SendAct.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ローカルバトルエンジン (クエスト VSCPU・チュートリアル・デバッグPC対戦)。
/// BattleMain.SetUp と同じ node_data から戦闘を組み、プレイヤーの入力を受け、相手側を動かし、
/// オンライン対戦で mbt3110 の actarray に来るのと同じ形のアクト {num, player, (種類):{…}} を
/// 作る。アクトは SendAct (BattleInstance.partial.cs: BattleMain.ActManagerAdd) で渡す。
/// 1ターン = 1秒。各プレイヤーが毎ターン t_start, (入力/AI の put・sp…), 攻撃, count_skill, a_end, t_end
/// を出し、どちらかのプレイヤーの HP が 0 になるか時間切れで b_end を出して止まる。
/// 技 (カードの skillList は SKILL_TRIGGER の時、SP の技は SP を使った時) は skill で出し、対象 (SKILL_TARGET、
/// 条件 con1/con2) に効果 (SKILL_EFFECT) を当てる。残る効果は対象の effectarray {index (使ったカード), skill_id, p1, p2}
/// で送り、BattleMain.BattleCard が Atk・HPMax を同じ規則で計算する。
/// </summary>
public partial class BattleInstance
{
	// ルール (データに無いものは素朴な値)
	private const float		TURN_TIME		= 1f;		// 1ターンの秒数 (t_start の turn は経過秒)
	private const float		ENERGY_START	= 2f;		// 初期エネルギー
	private const float		ENERGY_UP		= 0.5f;		// 1ターンのエネルギー増加
	private const float		ENERGY_MAX		= 10f;		// 上限
	private const float		PUT_MARGIN		= 0.4f;		// BattleMain.IActionPutEnabled の先行入力分
	/// <summary>
	/// With ENERGY_UP 0.5, each turn adds 5 to the reserve, so a player gains 1 SP every second
	/// turn and needs 80 turns to go from 0 to SP_MAX.
	/// </summary>
	private const int		SPR_PER_SP		= 10;		// SP リザーブ (エネルギー 0.1 単位) 10 で SP 1。毎ターンのエネルギー増加分が溜まる
	private const int		SP_MAX			= 40;		// BattleCard.spMax と同じ
	private const int		LANE_MAX		= 3;		// レーン 1〜3
	private const int		JOB_POSITION	= 11;		// ジョブカードの位置 (BattleCard.SetPlayer と同じ)
	private const int		DECK_DAMAGE		= 1;		// デッキ切れで引けなかった時のダメージ

	/// <summary>
	/// The single engine instance; each battle reuses it through SetUp.
	/// </summary>
	private static BattleInstance _instance;

	/// <summary>
	/// デバッグ用の PC 対戦 (mbt1210_0214)。自分以外の pc もエンジンの AI が動かす。
	/// </summary>
	public static bool						isDebugPCBattle	= false;

	// 終了後 UserData に移し qst1220 で送るもの
	public static Dictionary<string, object>	BattleLog;			// 結果のまとめ
	public static List<object>					BattleInputarray;	// [{input_num, player, turn, input}]
	public static List<object>					BattleActarray;		// [{act:{num, …}}]

	private List<BtPlayer>		players;
	private BtPlayer			thisPlayer;
	private List<BtInput>		inputQueue;
	private Random				random;
	/// <summary>
	/// Every card index handed out in this battle across all players, so NewIndex never issues one
	/// twice.
	/// </summary>
	private HashSet<int>		usedIndexes;
	/// <summary>
	/// Number of the last act sent. AddAct increments it first, so the first act of a battle is 1.
	/// </summary>
	private int					actNum;
	/// <summary>
	/// Shared by all players; the first accepted input gets 1.
	/// </summary>
	private int					inputNum;
	private int					turn;
	/// <summary>
	/// Number of turns to play before TimeUp; turn counts from 0.
	/// </summary>
	private int					battleTime;
	/// <summary>
	/// Seconds gathered toward the next turn.
	/// </summary>
	private float				clock;
	private bool				isDebug;
	/// <summary>
	/// Set by BattleEnd; stops ActRun, input acceptance and the skill loops.
	/// </summary>
	private bool				isEnd;

	/// <summary>
	/// Created on first use; each battle is started with SetUp, not with a new instance.
	/// </summary>
	public static BattleInstance Instance
	{
		get
		{
			if(_instance == null) {
				_instance = new BattleInstance();
			}
			return _instance;
		}
	}

	// BattleInstance.partial.cs (BattleMain・csv マスタと一緒にビルドに入る) が実装する。オンライン対戦ではサーバーの代役
	// (stubs/GameServer/BattleInstance.partial.cs) がこのクラスをビルドに入れて実装する
	partial void SendAct(Dictionary<string, object> act);
	partial void SendInputResult(int playerNum, int inputNum, int result);
	/// <summary>
	/// The Load methods fill data from outside the engine. By the C# partial method rule, if no
	/// part of the class implements one, its calls do nothing and ref arguments keep their values.
	/// For example, spId then stays 0 and the player has no SP.
	/// </summary>
	static partial void LoadCard(BtCard card);
	static partial void LoadJobSP(int jobId, ref int spId);
	static partial void LoadEnemySP(int enemyId, ref int spId);
	static partial void LoadSP(int spId, ref int cost, ref int recast);
	static partial void LoadSPSkills(int spId, List<BtSkill> skills);
	static partial void LoadEnemyLines(int enemyId, ref int messageCount, ref int seCount);
	static partial void LoadCardIds(List<int> cardIds);

	/// <summary>
	/// 新しいバトルを組む。前のバトルの状態・ログは捨てる。アクトはまだ出さない (BattleMain は
	/// この後で oActList を作り直すので、最初のアクトは最初の ActRun で出す)。
	/// </summary>
	public void SetUp(Dictionary<string, object> nodeData)
	{
		// The static logs are replaced, not cleared, so a list taken from an earlier battle keeps
		// its contents.
		BattleLog = new Dictionary<string, object>();
		BattleInputarray = new List<object>();
		BattleActarray = new List<object>();
		players = new List<BtPlayer>();
		inputQueue = new List<BtInput>();
		actNum = 0;
		inputNum = 0;
		turn = 0;
		isEnd = false;
		// 最初の ActRun ですぐターン0 (初期のエネルギー等) を出す
		clock = TURN_TIME;
		// Compared with turn in PlayTurn. With time 90, turns 0 to 89 are played and the next step
		// runs TimeUp.
		battleTime = ToInt(nodeData["time"]);
		isDebug = nodeData.ContainsKey("debug") && ToInt(nodeData["debug"]) == 1;
		// This is System.Random, since the file imports System and not UnityEngine. With no seed
		// it is 0, so the shuffles and random picks repeat from battle to battle.
		random = new Random(nodeData.ContainsKey("seed") ? ToInt(nodeData["seed"]) : 0);

		// pc_status is read before npc_status, and players keeps that order, which is the order
		// every turn processes them in.
		foreach(Dictionary<string, object> statusObj in (List<object>)nodeData["pc_status"]) {
			BtPlayer player = NewPlayer(statusObj, false);
			LoadJobSP(ToInt(statusObj["job_id"]), ref player.spId);
		}
		if(nodeData.ContainsKey("npc_status")) {
			foreach(Dictionary<string, object> statusObj in (List<object>)nodeData["npc_status"]) {
				BtPlayer player = NewPlayer(statusObj, true);
				LoadEnemySP(ToInt(statusObj["enemy_id"]), ref player.spId);
				LoadEnemyLines(ToInt(statusObj["enemy_id"]), ref player.messageCount, ref player.seCount);
			}
		}
		// Runs after both loops because spId is filled by LoadJobSP and LoadEnemySP. A player
		// without an SP keeps spCost at int.MaxValue, so neither DoInput nor ComputerPlay can ever
		// allow an SP.
		foreach(BtPlayer player in players) {
			if(0 < player.spId) {
				LoadSP(player.spId, ref player.spCost, ref player.spRecast);
				LoadSPSkills(player.spId, player.spSkills);
			}
		}

		// node_data player must match one pc_status player number, because thisPlayer is used
		// straight away for the hand cards.
		int thisNum = ToInt(nodeData["player"]);
		thisPlayer = players.Find(p => p.playerNum == thisNum);
		AddCards(thisPlayer, thisPlayer.handCards, nodeData, "hand_cards");
		// 敵の手札は BattleMain と同じく自分以外の最初のプレイヤーへ
		BtPlayer enemy = players.Find(p => p != thisPlayer);
		if(enemy != null) {
			AddCards(enemy, enemy.handCards, nodeData, "enemy_hand_cards");
		}
		// 山札 (QST1210.cs の deck_cards: index 無し、敵は enemy_deck_cards)。無ければ引かない
		SetDeck(thisPlayer, nodeData, "deck_cards");
		if(enemy != null) {
			SetDeck(enemy, nodeData, "enemy_deck_cards");
		}
		// Job and hand indexes are marked as taken, and lastIndex starts at each player's highest,
		// so drawn and summoned cards get numbers above it. Deck cards are not marked here; they
		// get an index only when drawn.
		usedIndexes = new HashSet<int>();
		foreach(BtPlayer player in players) {
			player.lastIndex = player.jobCard.index;
			foreach(BtCard card in player.handCards) {
				player.lastIndex = Math.Max(player.lastIndex, card.index);
				usedIndexes.Add(card.index);
			}
			usedIndexes.Add(player.jobCard.index);
		}
	}

	/// <summary>
	/// 戦闘時間を進め、1秒ごとに1ターン分のアクトを出す。
	/// </summary>
	public void ActRun(float deltaTime)
	{
		// Does nothing before the first SetUp or after b_end.
		if(players == null || isEnd) {
			return;
		}
		clock += deltaTime;
		// Several turns can run in one call. Clock 0.7 plus deltaTime 1.5 gives 2.2, which plays
		// two turns and leaves 0.2. The isEnd test stops the loop as soon as a turn ends the
		// battle.
		while(!isEnd && TURN_TIME <= clock) {
			clock -= TURN_TIME;
			PlayTurn();
			turn++;
		}
	}

	/// <summary>
	/// プレイヤーの入力 {put:{index,pos,select}} {sp:{sp_id,index}} {stamp:{no,group}} {retire:1}
	/// (debug 時は dev_trash, dev_retire, dev_speed も)。受け付けたら入力番号、断ったら -1 を
	/// response で返し、次のターンの始めに適用して結果 (1 済み / 0 出来なかった) を SendInputResult で
	/// 返す (オンラインの input_array と同じ。0 で BattleMain が取り消す)。
	/// </summary>
	public void ActManagerInput(int playerNum, Dictionary<string, object> input, Action<int> response)
	{
		BtPlayer player = (players == null) ? null : players.Find(p => p.playerNum == playerNum);
		// With isCheck true, DoInput changes nothing. An input accepted here can therefore still
		// fail later with result 0 if energy or the lanes have changed by the time it is applied.
		if(player == null || isEnd || !DoInput(player, input, true)) {
			response(-1);
			return;
		}
		// Numbers are issued at acceptance, so they follow the order of calls across all players.
		inputNum++;
		BtInput btInput = new BtInput();
		btInput.player = player;
		btInput.inputNum = inputNum;
		btInput.input = input;
		inputQueue.Add(btInput);
		response(inputNum);
	}

	/// <summary>
	/// チュートリアル (BattleObserver SET_SP) 用: 自分の SP を直接決める。次の t_end で出る。
	/// </summary>
	public void SetPlayerSP(int sp)
	{
		if(thisPlayer != null) {
			// Clamped to 0..SP_MAX: 50 becomes 40 and -3 becomes 0.
			thisPlayer.sp = Math.Max(0, Math.Min(SP_MAX, sp));
		}
	}

	// ---- ターン ----

	private void PlayTurn()
	{
		// The time check comes before anyone acts, so the last turn played is battleTime - 1.
		if(battleTime <= turn) {
			TimeUp();
			return;
		}
		// Players take the whole turn one after another: all of the first player's acts, from
		// t_start to t_end, are sent before the second player's t_start.
		foreach(BtPlayer player in players) {
			TurnStart(player);

			// 受け付け順に適用
			foreach(BtInput btInput in inputQueue.FindAll(i => i.player == player)) {
				inputQueue.Remove(btInput);
				if(DoInput(player, btInput.input, false)) {
					Dictionary<string, object> inputDic = new Dictionary<string, object>();
					inputDic["input_num"] = (long)btInput.inputNum;
					inputDic["player"] = (long)player.playerNum;
					inputDic["turn"] = (long)turn;
					inputDic["input"] = btInput.input;
					// Only inputs that actually applied go into BattleInputarray, stamped with the
					// turn in which they took effect.
					BattleInputarray.Add(inputDic);
					SendInputResult(player.playerNum, btInput.inputNum, 1);
				}
				else {
					SendInputResult(player.playerNum, btInput.inputNum, 0);
				}
				// An applied input can end the battle, for example a retire, or a put that causes
				// deck damage or fires skills. The rest of this turn is then skipped for every
				// player, and BattleEnd has already emptied the queue.
				if(isEnd) {
					return;
				}
			}

			// Computer moves call PutCard and UseSP directly, so they produce acts but never
			// appear in BattleInputarray.
			if(IsComputer(player)) {
				ComputerPlay(player);
			}
			if(isEnd) {
				return;
			}

			// Within a turn, inputs and AI come first, then attacks, then the effect countdown. A
			// SPEED_STOP with p1 1 therefore still blocks this turn's attack before it is removed.
			CardsAct(player);
			if(isEnd) {
				return;
			}
			CountDown(player);

			// a_end reports each field card's speed after the attacks. t_end carries sp and spr as
			// they stand at the end of the player's turn.
			List<object> cardArray = new List<object>();
			foreach(BtCard card in player.fieldCards) {
				cardArray.Add(CardObj(card, "speed", card.speed, "speed_max", card.SpeedMax));
			}
			Dictionary<string, object> aEndDic = new Dictionary<string, object>();
			aEndDic["cardarray"] = cardArray;
			AddAct(player, "a_end", aEndDic);

			Dictionary<string, object> tEndDic = new Dictionary<string, object>();
			tEndDic["sp"] = (long)player.sp;
			tEndDic["spr"] = (long)player.spr;
			AddAct(player, "t_end", tEndDic);
		}
	}

	/// <summary>
	/// エネルギー増加 (ENERGY_STOP の間は増えない。増えた分は上限で止まっても SP リザーブに溜まる)、リキャスト減少、t_start。
	/// 敵 (npc) は最初のターンに1つ目のセリフと SE (msg, se) を出す。
	/// </summary>
	private void TurnStart(BtPlayer player)
	{
		float energyUp = IsEnergyStop(player) ? 0f : ENERGY_UP;
		// Turn 0 adds nothing, so the first t_start shows the starting energy of 2.
		if(0 < turn) {
			player.energy = Math.Min(ENERGY_MAX, player.energy + energyUp);
			AddSPReserve(player, energyUp);
		}
		// BattleMain も自分の t_start ごとに 1 減らす
		if(0 < player.recastTime) {
			player.recastTime--;
		}

		Dictionary<string, object> tStartDic = new Dictionary<string, object>();
		tStartDic["energy"] = (double)player.energy;
		tStartDic["energy_up"] = (double)Math.Min(energyUp, ENERGY_MAX - player.energy);
		tStartDic["turn"] = (long)turn;
		AddAct(player, "t_start", tStartDic);

		// 山札の枚数は dd でしか伝わらないので最初に一度出す (dn 0 はダメージ演出になるので出さない)
		if(turn == 0 && player.hasDeck && 0 < player.deckCards.Count) {
			AddDeckAct(player, null, 0);
		}
		// Only players with counts above 0 (npcs loaded by LoadEnemyLines) send anything here.
		// messageNum and seNum then continue in PutCard, so each later put sends the next line
		// until the counts run out.
		if(turn == 0) {
			if(player.messageNum < player.messageCount) {
				AddAct(player, "msg", (long)++player.messageNum);
			}
			if(player.seNum < player.seCount) {
				AddAct(player, "se", (long)++player.seNum);
			}
		}
	}

	/// <summary>
	/// 増えたエネルギーを SP リザーブ (0.1 単位) に足し、SPR_PER_SP ごとに SP 1 にする。
	/// </summary>
	private static void AddSPReserve(BtPlayer player, float energy)
	{
		// Example: energy 0.5 adds 5, so a reserve of 7 becomes 12, gives up 10 for 1 SP and keeps
		// 2. SP above SP_MAX is lost, but the reserve still drops.
		player.spr += (int)Math.Round(energy * 10f);
		while(SPR_PER_SP <= player.spr) {
			player.spr -= SPR_PER_SP;
			player.sp = Math.Min(SP_MAX, player.sp + 1);
		}
	}

	/// <summary>
	/// 時間で切れる効果 (SPEED_STOP, ENERGY_STOP: p1 が残りターン) をターンの終わりに 1 減らし、0 で外す。count_skill で送る。
	/// </summary>
	private void CountDown(BtPlayer player)
	{
		List<object> cardArray = new List<object>();
		// Includes the job card, so an ENERGY_STOP placed on the job card also counts down.
		foreach(BtCard card in PlayCards(player)) {
			bool isCount = false;
			// Loops over a copy because expired effects are removed from card.effects during the
			// loop.
			foreach(BtEffect effect in new List<BtEffect>(card.effects)) {
				if(effect.skill.effect == SKILL_EFFECT.SPEED_STOP || effect.skill.effect == SKILL_EFFECT.ENERGY_STOP) {
					isCount = true;
					// p1 is the effect's own copy. A p1 of 2 drops to 1 at the end of this turn,
					// and the effect is removed at the end of the next turn.
					if(--effect.p1 <= 0) {
						card.effects.Remove(effect);
					}
				}
			}
			if(isCount) {
				cardArray.Add(EffectCardObj(card, "def", card.hp));
			}
		}
		if(0 < cardArray.Count) {
			Dictionary<string, object> countDic = new Dictionary<string, object>();
			countDic["cardarray"] = cardArray;
			AddAct(player, "count_skill", countDic);
		}
	}

	/// <summary>
	/// 場のカードの行動値を進め、speed_max (カードの充填) に達したら攻撃する。出したターンは進めない。
	/// </summary>
	private void CardsAct(BtPlayer player)
	{
		// Works on a sorted copy so attacks go from lane 1 to lane 3. An attack can remove cards
		// from either side's field; the Contains check below then skips them.
		List<BtCard> fieldCards = new List<BtCard>(player.fieldCards);
		fieldCards.Sort((a, b) => a.pos - b.pos);
		foreach(BtCard card in fieldCards) {
			// The default putTurn of -1 matches no turn, so only cards placed or summoned this
			// turn are skipped. Stopped cards keep their speed, neither gaining nor losing.
			if(!player.fieldCards.Contains(card) || card.putTurn == turn || card.isSpeedStop || card.Has(SKILL_EFFECT.SPEED_STOP)) {
				continue;
			}
			// Example: charge 3, placed on turn 5. Speed is 1 on turn 6, 2 on turn 7, and 3 on
			// turn 8, when the card attacks and speed resets to 0. A charge of 0 or less acts as
			// 1.
			card.speed++;
			if(card.SpeedMax <= card.speed) {
				card.speed = 0;
				Attack(card);
				if(isEnd) {
					return;
				}
			}
		}
	}

	/// <summary>
	/// 同じレーンの敵ユニット、居なければ敵プレイヤーを攻撃する。ユニット同士は反撃を受ける
	/// (ジョブカードの攻撃力は 0、COUNTER_DOWN の p1 だけ減る)。value は受けたダメージを負で持つ。
	/// 攻撃の後に ATTACK_ENEMY, 受けた側の ATTACKED_LIVE/DAMAGE か ATTACKED_DEP と ATTACK_OVER, 反撃を受けた側の DAMAGE が誘発する。
	/// </summary>
	private void Attack(BtCard card)
	{
		BtPlayer enemy = GetEnemy(card.owner);
		if(enemy == null) {
			return;
		}
		BtCard defCard = GetFieldCard(enemy, card.pos);
		if(defCard == null) {
			defCard = enemy.jobCard;
		}
		// Both hits are computed before the act, and each goes through Damage, so shields absorb
		// first. Example: Atk 4 into a card with a 3 shield and HP 5 deals damage 1, leaving HP 4.
		// If that defender has Atk 3 and COUNTER_DOWN 1, the counter is 2.
		int damage = Damage(defCard, card.Atk);
		// A job card with no effects has atk 0, so hitting a player returns no counter.
		int counter = Damage(card, Math.Max(0, defCard.Atk - defCard.Sum(SKILL_EFFECT.COUNTER_DOWN)));

		Dictionary<string, object> atkDic = new Dictionary<string, object>();
		atkDic["atk_card"] = (long)card.index;
		atkDic["def_card"] = (long)defCard.index;
		atkDic["cardarray"] = new List<object> {
			EffectCardObj(card, "def", card.hp, "value", -counter),
			EffectCardObj(defCard, "def", defCard.hp, "value", -damage),
		};
		AddAct(card.owner, "atk", atkDic);

		// The triggers run in this fixed order, and each can change HP further. Fall for both
		// cards and CheckEnd come only after all of them.
		Fire(card, SKILL_TRIGGER.ATTACK_ENEMY);
		if(defCard.hp <= 0) {
			Fire(defCard, SKILL_TRIGGER.ATTACKED_DEP);
			if(defCard != enemy.jobCard) {
				Fire(card, SKILL_TRIGGER.ATTACK_OVER);
			}
		}
		else {
			Fire(defCard, SKILL_TRIGGER.ATTACKED_LIVE);
			if(0 < damage) {
				Fire(defCard, SKILL_TRIGGER.DAMAGE);
			}
		}
		if(0 < card.hp && 0 < counter) {
			Fire(card, SKILL_TRIGGER.DAMAGE);
		}
		// Fall returns at once for job cards and for cards that still have HP, so it can be called
		// on both sides without checks here.
		Fall(card);
		Fall(defCard);
		CheckEnd();
	}

	/// <summary>
	/// ダメージを SHIELD (p1 が残りの量) で受け、残りを HP から引く。引いた量を返す。
	/// </summary>
	private static int Damage(BtCard card, int damage)
	{
		// Loops over a copy because spent shields are removed. Several shields are used in list
		// order.
		foreach(BtEffect effect in new List<BtEffect>(card.effects)) {
			if(effect.skill.effect == SKILL_EFFECT.SHIELD && 0 < damage) {
				int guard = Math.Min(effect.p1, damage);
				damage -= guard;
				if((effect.p1 -= guard) <= 0) {
					card.effects.Remove(effect);
				}
			}
		}
		// The HP loss is capped at current HP and is never negative. HP 2 taking 5 loses 2 and
		// returns 2, so the value sent in acts is what was actually lost.
		damage = Math.Min(card.hp, Math.Max(0, damage));
		card.hp -= damage;
		return damage;
	}

	/// <summary>
	/// HP 0 の場のユニットを捨てる: DESTROY_SELF が誘発し、trash の後、そのユニットが使った効果 (SKILL_CONTINUE.ALIVE) を
	/// 外して sub_skill で送る。
	/// </summary>
	private void Fall(BtCard card)
	{
		// isFalling prevents a second pass for the same card when its own DESTROY_SELF skills lead
		// back here.
		if(isEnd || 0 < card.hp || card == card.owner.jobCard || !card.owner.fieldCards.Contains(card) || card.isFalling) {
			return;
		}
		card.isFalling = true;
		Fire(card, SKILL_TRIGGER.DESTROY_SELF);
		Trash(card, "trash");

		List<object> cardArray = new List<object>();
		foreach(BtPlayer player in players) {
			foreach(BtCard other in PlayCards(player)) {
				// ALIVE effects this card gave to any card on either side end with it. HP is
				// clamped because losing, for example, a STATUS_UP p2 lowers HPMax.
				if(0 < other.effects.RemoveAll(e => e.userIndex == card.index && e.skill.continuation == SKILL_CONTINUE.ALIVE)) {
					other.hp = Math.Min(other.hp, other.HPMax);
					cardArray.Add(EffectCardObj(other, "def", other.hp));
				}
			}
		}
		if(0 < cardArray.Count) {
			Dictionary<string, object> subDic = new Dictionary<string, object>();
			subDic["cardarray"] = cardArray;
			AddAct(card.owner, "sub_skill", subDic);
		}
	}

	// ---- 技 ----

	/// <summary>
	/// カードの trigger の技を使う (CANCEL を受けている間は使わない、SKILL_DUP を受けている間は2回)。
	/// </summary>
	private void Fire(BtCard card, SKILL_TRIGGER trigger, int selectIndex = 0, List<BtCard> newCards = null)
	{
		if(card.Has(SKILL_EFFECT.CANCEL)) {
			return;
		}
		if(newCards == null) {
			newCards = new List<BtCard>();
		}
		// FindAll copies the matching skills, which then run in list order.
		foreach(BtSkill skill in card.skills.FindAll(s => s.trigger == trigger)) {
			// Runs twice or once, and stops early once the battle has ended.
			for(int i = card.Has(SKILL_EFFECT.SKILL_DUP) ? 2 : 1; 0 < i && !isEnd; i--) {
				PlaySkill(card, skill, selectIndex, newCards);
			}
		}
	}

	/// <summary>
	/// 技を1つ使う: 召喚 (SUMMON*) は出たカードを、他は対象 (SkillTargets を con1/con2 で絞る) に効果を当てて skill を出す
	/// (出たカード・対象が無ければ出さない)。召喚したカードは newCards (NEW_CARD* の対象) に加わる。HP 0 になったユニットは捨てる。
	/// </summary>
	private void PlaySkill(BtCard user, BtSkill skill, int selectIndex, List<BtCard> newCards)
	{
		List<object> cardArray = new List<object>();
		List<BtCard> targets;
		// Summons skip SkillTargets and SkillCon; the new cards become the act's subjects.
		if(IsSummon(skill.effect)) {
			targets = Summon(user, skill);
			newCards.AddRange(targets);
			foreach(BtCard card in targets) {
				cardArray.Add(CardObj(card, "card_id", card.cardId, "lv", card.lv, "player", card.owner.playerNum, "pos", card.pos, "speed", card.speed, "speed_max", card.SpeedMax, "def", card.hp));
			}
		}
		else {
			// Conditions filter the finished target list. An ENEMY target that fails con1 leaves
			// no target at all; the next enemy is not tried.
			targets = SkillTargets(user, skill.target, selectIndex, newCards).FindAll(c => SkillCon(c, skill));
			foreach(BtCard card in targets) {
				int value = ApplySkill(user, skill, card);
				cardArray.Add(EffectCardObj(card, "def", card.hp, "value", value));
			}
		}
		// With no targets, no skill act is sent.
		if(targets.Count == 0) {
			return;
		}
		Dictionary<string, object> skillDic = new Dictionary<string, object>();
		skillDic["skill_id"] = (long)skill.skillId;
		skillDic["use_card"] = (long)user.index;
		skillDic["cardarray"] = cardArray;
		AddAct(user.owner, "skill", skillDic);
		// After a deck summon the deck count has changed, so dd sends the new count.
		if(skill.effect == SKILL_EFFECT.SUMMON_DECK_R1COST_ADD && 0 < targets.Count) {
			AddDeckAct(user.owner, null, 0);
		}

		// Falls come after the skill act, so any trash act follows it.
		foreach(BtCard card in targets) {
			Fall(card);
		}
		CheckEnd();
	}

	/// <summary>
	/// 効果を1枚に当て、value (受けたダメージを負で、無ければ 0) を返す。STATUS_UP は value だけ回復し、STATUS_DOWN は
	/// value のダメージ。STATUS_UP/DOWN (p1 攻撃力, p2 HP上限)・HPM_MOV (p1 が HP上限) と他の種類は効果として残る
	/// (STATUS_UP/DOWN は p1 も p2 も 0 なら残らない)。
	/// </summary>
	private int ApplySkill(BtCard user, BtSkill skill, BtCard card)
	{
		bool isStatus = skill.effect == SKILL_EFFECT.STATUS_UP || skill.effect == SKILL_EFFECT.STATUS_DOWN;
		if(!isStatus || skill.p1 != 0 || skill.p2 != 0) {
			// HPMax before the effect is compared with HPMax after it. Example: STATUS_UP p2 2 on
			// a card at 3/5 makes HPMax 7 and HP 5. A lowered maximum raises nothing, and
			// AddEffect clamps HP down.
			int hpMax = card.HPMax;
			AddEffect(user, skill, card);
			// 上がった HP 上限の分は HP も上がる
			card.hp = Math.Min(card.HPMax, card.hp + Math.Max(0, card.HPMax - hpMax));
		}
		if(skill.effect == SKILL_EFFECT.STATUS_UP) {
			// Continuing the example, a value of 1 heals 5 to 6, never past HPMax.
			card.hp = Math.Min(card.HPMax, card.hp + Math.Max(0, skill.value));
		}
		else if(skill.effect == SKILL_EFFECT.STATUS_DOWN) {
			// Returns the real loss, after shields, as a negative number.
			return -Damage(card, skill.value);
		}
		return 0;
	}

	/// <summary>
	/// BattleMain.BattleCard.AddEffectSkill と同じ: ALIVE の効果は同じ使い手の同じ技を重ねない。CANCEL は他の効果を消す。
	/// </summary>
	private static void AddEffect(BtCard user, BtSkill skill, BtCard card)
	{
		// Only ALIVE effects are de-duplicated; other continuations stack each time the skill
		// lands.
		if(skill.continuation == SKILL_CONTINUE.ALIVE && card.effects.Exists(e => e.skill.skillId == skill.skillId && e.userIndex == user.index)) {
			return;
		}
		if(skill.effect == SKILL_EFFECT.CANCEL) {
			// CANCEL wipes the earlier effects and is then added itself. The card keeps a CANCEL
			// effect, and Fire refuses its skills while that effect remains.
			card.effects.Clear();
		}
		BtEffect effect = new BtEffect();
		effect.skill = skill;
		effect.userIndex = user.index;
		// p1 and p2 are copied so that shields and countdowns can be spent without changing the
		// skill.
		effect.p1 = skill.p1;
		effect.p2 = skill.p2;
		card.effects.Add(effect);
		card.hp = Math.Min(card.hp, card.HPMax);
	}

	private static bool IsSummon(SKILL_EFFECT effect)
	{
		return effect == SKILL_EFFECT.SUMMON || effect == SKILL_EFFECT.SUMMON_ADD || effect == SKILL_EFFECT.SUMMON_DECK_R1COST_ADD || effect == SKILL_EFFECT.SUMMON_R1COST_ADD;
	}

	/// <summary>
	/// 使い手の側の空きレーン (使い手のレーンから右へ、3 の次は 1: BattlePlayer.PutBattlePosition と同じ) に1枚出す。
	/// SUMMON はカード p1 (レベル p2、最低 1)、SUMMON_ADD は使い手と同じカード、SUMMON_DECK_R1COST_ADD は山札から、
	/// SUMMON_R1COST_ADD はカード表から、コスト p1 以下のカードをランダムに1枚。出したターンは攻撃しない。
	/// </summary>
	private List<BtCard> Summon(BtCard user, BtSkill skill)
	{
		BtPlayer player = user.owner;
		List<BtCard> cards = new List<BtCard>();
		int pos = 0;
		for(int i = 0; i < LANE_MAX && pos == 0; i++) {
			// The lane search starts at the user's lane and wraps around: a user in lane 2 tries
			// 2, 3, 1. A job card (pos 11) starts at lane 1.
			int lane = ((user.pos <= LANE_MAX ? user.pos : 1) - 1 + i) % LANE_MAX + 1;
			if(GetFieldCard(player, lane) == null) {
				pos = lane;
			}
		}
		BtCard card = null;
		switch(skill.effect) {
		case SKILL_EFFECT.SUMMON:
			card = NewCard(player, skill.p1, Math.Max(1, skill.p2));
			break;
		case SKILL_EFFECT.SUMMON_ADD:
			// A job card cannot summon a copy of itself.
			card = (user == player.jobCard) ? null : NewCard(player, user.cardId, user.lv);
			break;
		case SKILL_EFFECT.SUMMON_DECK_R1COST_ADD:
			// Picks from deck cards with cost at most p1. The chosen card leaves the deck only
			// when a lane was free.
			card = Pick(player.deckCards.FindAll(c => c.cost <= skill.p1), 1).Find(c => true);	// 無ければ null
			if(pos != 0 && card != null) {
				player.deckCards.Remove(card);
			}
			break;
		case SKILL_EFFECT.SUMMON_R1COST_ADD:
			List<int> cardIds = new List<int>();
			LoadCardIds(cardIds);
			// Every card id is built at level 1 through LoadCard to read its cost, and then one is
			// picked from those within p1.
			card = Pick(cardIds.ConvertAll(id => NewCard(player, id, 1)).FindAll(c => c.cost <= skill.p1), 1).Find(c => true);
			break;
		}
		// A full field or no candidate gives an empty list, which PlaySkill treats as no act.
		if(pos == 0 || card == null) {
			return cards;
		}
		// Summoned cards get a fresh index that is never reused in this battle.
		card.index = NewIndex(player);
		card.pos = pos;
		card.speed = 0;
		card.putTurn = turn;
		player.fieldCards.Add(card);
		cards.Add(card);
		return cards;
	}

	private static BtCard NewCard(BtPlayer player, int cardId, int lv)
	{
		BtCard card = new BtCard();
		card.owner = player;
		card.cardId = cardId;
		card.lv = lv;
		LoadCard(card);
		return card;
	}

	/// <summary>
	/// 技の対象。ユニットは場の HP のあるカード、プレイヤーはジョブカード。味方・敵はグループで分ける。
	/// SELF 使い手, FRIEND_ALL/ENEMY_ALL 味方/敵のユニット全部, PLAYER_FRIEND_ALL 味方のユニットとプレイヤー,
	/// ENEMY_PLAYER_ENEMY_ALL 敵のユニットとプレイヤー, ENEMY_R1 敵ユニットからランダムに1体, ENEMY 正面の敵ユニット (居なければ
	/// 敵プレイヤー: BattleCard.GetAttackCard と同じ), ENEMY_AD 正面の両隣のレーンの敵ユニット, NEW_CARD 出たカード
	/// (出したカード・召喚したカード) とその R1/R2 (ランダムに1/2枚), ENEMY_PLAYER 敵プレイヤー, SELECT/SELECT_ENEMY 選んだ
	/// 味方 (使い手の他)/敵ユニット (選んでいなければ最初の1体), PLAYER 自分。
	/// </summary>
	private List<BtCard> SkillTargets(BtCard user, SKILL_TARGET target, int selectIndex, List<BtCard> newCards)
	{
		BtPlayer player = user.owner;
		List<BtCard> friends = new List<BtCard>();
		List<BtCard> units = new List<BtCard>();
		List<BtCard> jobs = new List<BtCard>();
		// Sides are decided by group, so with more than two players the units and job cards of
		// every other group count as enemies. Units with HP 0 still on the field are left out.
		foreach(BtPlayer other in players) {
			if(other.group == player.group) {
				friends.AddRange(other.fieldCards.FindAll(c => 0 < c.hp));
			}
			else {
				units.AddRange(other.fieldCards.FindAll(c => 0 < c.hp));
				jobs.Add(other.jobCard);
			}
		}
		BtCard select;
		switch(target) {
		case SKILL_TARGET.SELF:
			return new List<BtCard> { user };
		case SKILL_TARGET.FRIEND_ALL:
			return friends;
		case SKILL_TARGET.ENEMY_ALL:
			return units;
		case SKILL_TARGET.PLAYER_FRIEND_ALL:
			friends.AddRange(players.FindAll(p => p.group == player.group).ConvertAll(p => p.jobCard));
			return friends;
		case SKILL_TARGET.ENEMY_PLAYER_ENEMY_ALL:
			units.AddRange(jobs);
			return units;
		case SKILL_TARGET.ENEMY_R1:
			return Pick(units, 1);
		// A job-card user has pos 11, which matches no lane, so ENEMY from an SP hits the enemy
		// job card.
		case SKILL_TARGET.ENEMY:
			BtPlayer enemy = GetEnemy(player);
			if(enemy == null) {
				return new List<BtCard>();
			}
			select = GetFieldCard(enemy, user.pos);
			return new List<BtCard> { (select != null && 0 < select.hp) ? select : enemy.jobCard };
		case SKILL_TARGET.ENEMY_AD:
			// Targets the lanes either side of the user: lane 2 hits 1 and 3, lane 1 hits only 2.
			// From a job card (pos 11) nothing matches.
			return units.FindAll(c => c.pos == user.pos - 1 || c.pos == user.pos + 1);
		case SKILL_TARGET.NEW_CARD:
			return new List<BtCard>(newCards);
		case SKILL_TARGET.NEW_CARD_R1:
			return Pick(newCards, 1);
		case SKILL_TARGET.NEW_CARD_R2:
			return Pick(newCards, 2);
		case SKILL_TARGET.ENEMY_PLAYER:
			return jobs;
		case SKILL_TARGET.SELECT:
			units = friends.FindAll(c => c != user);
			// SELECT reuses the enemy selection on friendly units, minus the user.
			goto case SKILL_TARGET.SELECT_ENEMY;
		case SKILL_TARGET.SELECT_ENEMY:
			select = units.Find(c => c.index == selectIndex);
			// An unknown selectIndex falls back to the first unit in player order, or to nothing
			// if there are no units.
			return (select != null) ? new List<BtCard> { select } : units.GetRange(0, Math.Min(1, units.Count));
		case SKILL_TARGET.PLAYER:
			return new List<BtCard> { player.jobCard };
		default:
			return new List<BtCard>();
		}
	}

	/// <summary>
	/// BattleMain.BattleCard.SkillCon と同じ: con1 と con2 の両方を満たす対象だけ。UPPER_HPM は HP上限が conP 以上、
	/// NON_DAMAGED は HP が上限のまま、NONE は常に。
	/// </summary>
	private static bool SkillCon(BtCard card, BtSkill skill)
	{
		foreach(SKILL_CON con in new SKILL_CON[] { skill.con1, skill.con2 }) {
			if(con == SKILL_CON.UPPER_HPM && card.HPMax < skill.conP) {
				return false;
			}
			if(con == SKILL_CON.NON_DAMAGED && card.hp != card.HPMax) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// cards からランダムに count 枚 (元の並び順で)。
	/// </summary>
	private List<BtCard> Pick(List<BtCard> cards, int count)
	{
		List<BtCard> picked = new List<BtCard>(cards);
		// Removes random elements until count remain, so the survivors keep their order. Asking
		// for as many as there are, or more, returns a copy of all of them.
		while(count < picked.Count) {
			picked.RemoveAt(random.Next(picked.Count));
		}
		return picked;
	}

	// ---- 入力 ----

	/// <summary>
	/// isCheck: 受付時の確認だけ。false: 適用してアクトを出す。どちらも出来なければ false。
	/// </summary>
	private bool DoInput(BtPlayer player, Dictionary<string, object> input, bool isCheck)
	{
		if(input.ContainsKey("put")) {
			Dictionary<string, object> putDic = (Dictionary<string, object>)input["put"];
			int index = ToInt(putDic["index"]);
			int pos = ToInt(putDic["pos"]);
			BtCard card = player.handCards.Find(c => c.index == index);
			// Checked in both passes: an unknown card, a lane outside 1..3 or an occupied lane
			// fails.
			if(card == null || pos < 1 || LANE_MAX < pos || GetFieldCard(player, pos) != null) {
				return false;
			}
			if(isCheck) {
				// 受付時は BattleMain と同じ余裕を見る (次のターンには増えている)
				if(player.energy + PUT_MARGIN < card.cost) {
					return false;
				}
				// Refuses a second queued put of the same card or into the same lane, since it
				// could not apply after the first.
				foreach(BtInput btInput in inputQueue) {
					if(btInput.player == player && btInput.input.ContainsKey("put")) {
						Dictionary<string, object> queued = (Dictionary<string, object>)btInput.input["put"];
						if(ToInt(queued["index"]) == index || ToInt(queued["pos"]) == pos) {
							return false;
						}
					}
				}
				return true;
			}
			// At apply time the full cost is required. Under ENERGY_STOP, a put accepted with the
			// margin fails with result 0.
			if(player.energy < card.cost) {
				return false;
			}
			PutCard(player, card, pos, putDic.ContainsKey("select") ? ToInt(putDic["select"]) : 0);
			return true;
		}
		if(input.ContainsKey("sp")) {
			Dictionary<string, object> spDic = (Dictionary<string, object>)input["sp"];
			// The same test applies in both passes, and the SP id must be the player's own.
			if(player.spId <= 0 || ToInt(spDic["sp_id"]) != player.spId || player.sp < player.spCost || 0 < player.recastTime) {
				return false;
			}
			if(!isCheck) {
				UseSP(player, spDic.ContainsKey("index") ? ToInt(spDic["index"]) : 0);
			}
			return true;
		}
		// Stamps are always accepted and only echoed as an act.
		if(input.ContainsKey("stamp")) {
			Dictionary<string, object> stampDic = (Dictionary<string, object>)input["stamp"];
			if(!isCheck) {
				Dictionary<string, object> actDic = new Dictionary<string, object>();
				actDic["no"] = (long)ToInt(stampDic["no"]);
				actDic["group"] = (long)ToInt(stampDic["group"]);
				AddAct(player, "stamp", actDic);
			}
			return true;
		}
		if(input.ContainsKey("retire")) {
			if(!isCheck) {
				Retire(player);
			}
			return true;
		}

		// デバッグ (node_data debug 1 の時だけ)
		if(!isDebug) {
			return false;
		}
		if(input.ContainsKey("dev_trash")) {
			BtCard card = FindCard(ToInt(input["dev_trash"]));
			// Job cards cannot be trashed.
			if(card == null || card == card.owner.jobCard) {
				return false;
			}
			if(!isCheck) {
				DebugTrash(card);
			}
			return true;
		}
		if(input.ContainsKey("dev_retire")) {
			BtCard card = FindCard(ToInt(input["dev_retire"]));
			if(card == null || card != card.owner.jobCard) {
				return false;
			}
			if(!isCheck) {
				Retire(card.owner);
			}
			return true;
		}
		if(input.ContainsKey("dev_speed")) {
			Dictionary<string, object> speedDic = (Dictionary<string, object>)input["dev_speed"];
			BtCard card = FindCard(ToInt(speedDic["index"]));
			if(card == null) {
				return false;
			}
			if(!isCheck) {
				card.isSpeedStop = ToInt(speedDic["stop"]) != 0;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 手札のカードを場に出し、山札があれば1枚引く。山札が無くなっていればデッキダメージ。
	/// put は出したカードの card_id・lv を持ち、敵 (npc) の put は次のセリフと SE (msg, se) を持つ。
	/// 出した後、出したカードの PUT_SELECT (対象は selectIndex)、場の全カードの PUT の技が誘発する (NEW_CARD は出したカード)。
	/// </summary>
	private void PutCard(BtPlayer player, BtCard card, int pos, int selectIndex)
	{
		// Energy stays fractional: 3.1 minus a cost of 3 leaves about 0.1.
		player.energy -= card.cost;
		player.handCards.Remove(card);
		player.fieldCards.Add(card);
		card.pos = pos;
		card.speed = 0;
		card.putTurn = turn;

		List<object> cardArray = new List<object>();
		cardArray.Add(CardObj(card, "card_id", card.cardId, "lv", card.lv, "pos", card.pos, "speed", card.speed, "speed_max", card.SpeedMax, "def", card.hp));
		BtCard drawCard = null;
		// The draw happens before the put act, so the drawn card travels in the same cardarray.
		// draw_card 0 means nothing was drawn.
		if(player.hasDeck && 0 < player.deckCards.Count) {
			drawCard = Draw(player);
			// 手札に無いカードなので card_id と lv で作らせる
			cardArray.Add(CardObj(drawCard, "card_id", drawCard.cardId, "lv", drawCard.lv));
		}

		Dictionary<string, object> putDic = new Dictionary<string, object>();
		putDic["put_card"] = (long)card.index;
		putDic["draw_card"] = (long)((drawCard == null) ? 0 : drawCard.index);
		putDic["energy"] = (double)player.energy;
		putDic["cardarray"] = cardArray;
		if(player.messageNum < player.messageCount) {
			putDic["msg"] = (long)++player.messageNum;
		}
		if(player.seNum < player.seCount) {
			putDic["se"] = (long)++player.seNum;
		}
		AddAct(player, "put", putDic);

		// If the deck was already empty, each put costs the job card DECK_DAMAGE and may end the
		// battle. After a draw, dd is sent only while cards remain.
		if(player.hasDeck) {
			if(drawCard == null) {
				player.jobCard.hp = Math.Max(0, player.jobCard.hp - DECK_DAMAGE);
				AddDeckAct(player, player.jobCard, DECK_DAMAGE);
				CheckEnd();
			}
			else if(0 < player.deckCards.Count) {
				AddDeckAct(player, null, 0);
			}
		}

		// newCards starts with the placed card so NEW_CARD skills target it. Cards summoned by
		// these skills are added to the same list.
		List<BtCard> newCards = new List<BtCard> { card };
		Fire(card, SKILL_TRIGGER.PUT_SELECT, selectIndex, newCards);
		// PUT fires for every field card of every player, the new card included, in player order
		// and then placement order. The copy and the Contains check skip cards removed in the
		// meantime.
		foreach(BtPlayer other in players) {
			foreach(BtCard fieldCard in new List<BtCard>(other.fieldCards)) {
				if(!isEnd && other.fieldCards.Contains(fieldCard)) {
					Fire(fieldCard, SKILL_TRIGGER.PUT, selectIndex, newCards);
				}
			}
		}
	}

	/// <summary>
	/// SP を使う: sp の後に技 (SPData.skill1〜5) を使い手のジョブカードで使い (targetIndex は選んだ対象: SELECT・SELECT_ENEMY)、
	/// 場のカードの SP_ATTACK の技が誘発する。
	/// </summary>
	private void UseSP(BtPlayer player, int targetIndex)
	{
		// Recast example: spRecast 3 used on turn 10 counts down to 2, 1 and 0 at the next three
		// t_starts, so the next SP can apply on turn 13.
		player.sp -= player.spCost;
		player.recastTime = player.spRecast;
		Dictionary<string, object> spDic = new Dictionary<string, object>();
		spDic["sp_id"] = (long)player.spId;
		spDic["cardarray"] = new List<object>();
		// The sp act is sent first with an empty cardarray; each skill then sends its own skill
		// act.
		AddAct(player, "sp", spDic);

		List<BtCard> newCards = new List<BtCard>();
		foreach(BtSkill skill in player.spSkills) {
			if(!isEnd) {
				PlaySkill(player.jobCard, skill, targetIndex, newCards);
			}
		}
		// Only this player's own field cards react with SP_ATTACK.
		foreach(BtCard card in new List<BtCard>(player.fieldCards)) {
			if(!isEnd && player.fieldCards.Contains(card)) {
				Fire(card, SKILL_TRIGGER.SP_ATTACK, targetIndex, newCards);
			}
		}
	}

	private void Retire(BtPlayer player)
	{
		BtPlayer enemy = GetEnemy(player);
		BattleEnd((enemy == null) ? 0 : enemy.group, false);
	}

	/// <summary>
	/// カードを場 (手札) から捨てる。key は "trash" か "dev_trash"。player は持ち主。
	/// </summary>
	private void Trash(BtCard card, string key)
	{
		// Removes the card from both lists, so it works for hand cards and field cards alike.
		card.owner.fieldCards.Remove(card);
		card.owner.handCards.Remove(card);
		card.pos = 0;
		AddAct(card.owner, key, (long)card.index);
	}

	/// <summary>
	/// 山札の一番上を新しい index で手札に加える。
	/// </summary>
	private BtCard Draw(BtPlayer player)
	{
		// Takes the top of the shuffled deck. Callers make sure the deck is not empty first.
		BtCard drawCard = player.deckCards[0];
		player.deckCards.RemoveAt(0);
		drawCard.index = NewIndex(player);
		player.handCards.Add(drawCard);
		return drawCard;
	}

	/// <summary>
	/// デバッグのトラッシュ: 手札のカードなら持ち主は山札から1枚引き直す (dev_draw_card)。
	/// </summary>
	private void DebugTrash(BtCard card)
	{
		BtPlayer player = card.owner;
		// Checked before Trash, which removes the card from the hand.
		bool isHand = player.handCards.Contains(card);
		Trash(card, "dev_trash");
		if(isHand && 0 < player.deckCards.Count) {
			BtCard drawCard = Draw(player);
			Dictionary<string, object> drawDic = new Dictionary<string, object>();
			drawDic["draw_card"] = (long)drawCard.index;
			drawDic["cardarray"] = new List<object> { CardObj(drawCard, "card_id", drawCard.cardId, "lv", drawCard.lv) };
			AddAct(player, "dev_draw_card", drawDic);
			AddDeckAct(player, null, 0);
		}
	}

	// ---- 相手側 (npc、デバッグPC対戦の相手 pc) ----

	private bool IsComputer(BtPlayer player)
	{
		if(player == thisPlayer) {
			return false;
		}
		return player.isNpc || isDebugPCBattle;
	}

	/// <summary>
	/// 出せる中で一番コストの高いカードを、敵ユニットの正面の空きレーン (無ければ左から) に出す。
	/// SP は溜まり次第使う。
	/// </summary>
	private void ComputerPlay(BtPlayer player)
	{
		BtPlayer enemy = GetEnemy(player);
		BtCard putCard = null;
		foreach(BtCard card in player.handCards) {
			// Picks the highest cost within current energy; when costs are equal, the earlier hand
			// card wins.
			if(card.cost <= player.energy && (putCard == null || putCard.cost < card.cost)) {
				putCard = card;
			}
		}
		int putPos = 0;
		// Example: own lane 1 is taken and the only enemy unit is in lane 3. Lane 2 is noted as
		// the fallback, then lane 3 faces an enemy and is chosen.
		for(int pos = 1; pos <= LANE_MAX; pos++) {
			if(GetFieldCard(player, pos) != null) {
				continue;
			}
			if(putPos == 0) {
				putPos = pos;
			}
			if(enemy != null && GetFieldCard(enemy, pos) != null) {
				putPos = pos;
				break;
			}
		}
		if(putCard != null && 0 < putPos) {
			PutCard(player, putCard, putPos, 0);
			if(isEnd) {
				return;
			}
		}
		// Reads SP and recast after the put, so an SP can follow a put in the same turn.
		if(0 < player.spId && player.spCost <= player.sp && player.recastTime == 0) {
			UseSP(player, 0);
		}
	}

	// ---- 終了 ----

	/// <summary>
	/// プレイヤーが倒れて生き残りのグループが1つ以下になったら終わり。
	/// </summary>
	private void CheckEnd()
	{
		// Returns early unless some player's job card has reached 0.
		if(isEnd || !players.Exists(p => p.jobCard.hp <= 0)) {
			return;
		}
		List<int> aliveGroups = new List<int>();
		foreach(BtPlayer player in players) {
			if(0 < player.jobCard.hp && !aliveGroups.Contains(player.group)) {
				aliveGroups.Add(player.group);
			}
		}
		if(aliveGroups.Count <= 1) {
			// If no group is alive, for example when both fall together, win is 0, the draw value.
			BattleEnd((aliveGroups.Count == 1) ? aliveGroups[0] : 0, false);
		}
	}

	/// <summary>
	/// 時間切れ: プレイヤー HP の合計が一番多いグループの勝ち、並べば引き分け (0)。
	/// </summary>
	private void TimeUp()
	{
		// HP is summed per group, so a team's total decides the result, not a single player.
		Dictionary<int, int> groupHP = new Dictionary<int, int>();
		foreach(BtPlayer player in players) {
			groupHP[player.group] = (groupHP.ContainsKey(player.group) ? groupHP[player.group] : 0) + player.jobCard.hp;
		}
		int winGroup = 0;
		int maxHP = -1;
		foreach(KeyValuePair<int, int> pair in groupHP) {
			// A tie with the best total so far sets the winner to 0. A group that later beats that
			// total still takes the win.
			if(maxHP < pair.Value) {
				maxHP = pair.Value;
				winGroup = pair.Key;
			}
			else if(maxHP == pair.Value) {
				winGroup = 0;
			}
		}
		BattleEnd(winGroup, true);
	}

	private void BattleEnd(int winGroup, bool isTimeUp)
	{
		Dictionary<string, object> endDic = new Dictionary<string, object>();
		endDic["win"] = (long)winGroup;
		endDic["time_up"] = (long)(isTimeUp ? 1 : 0);
		// b_end carries no player field. isEnd is set right after it, and queued inputs are
		// dropped without a result.
		AddAct(null, "b_end", endDic);
		isEnd = true;
		inputQueue.Clear();

		List<object> statusArray = new List<object>();
		foreach(BtPlayer player in players) {
			Dictionary<string, object> statusDic = new Dictionary<string, object>();
			statusDic["player"] = (long)player.playerNum;
			statusDic["group"] = (long)player.group;
			statusDic["def"] = (long)player.jobCard.hp;
			// Remaining deck cards at the end.
			statusDic["deck_num"] = (long)player.deckCards.Count;
			statusArray.Add(statusDic);
		}
		BattleLog["win"] = (long)winGroup;
		BattleLog["time_up"] = endDic["time_up"];
		BattleLog["turn"] = (long)turn;
		BattleLog["status"] = statusArray;
	}

	// ---- アクト ----

	/// <summary>
	/// 通し番号 num (1から) と player を付けて記録し、BattleMain に渡す。
	/// </summary>
	private void AddAct(BtPlayer player, string key, object value)
	{
		// actNum is reset only by SetUp.
		actNum++;
		Dictionary<string, object> act = new Dictionary<string, object>();
		act["num"] = (long)actNum;
		if(player != null) {
			act["player"] = (long)player.playerNum;
		}
		act[key] = value;
		// The same act dictionary is logged wrapped as {act: …} and passed bare to SendAct.
		Dictionary<string, object> actObj = new Dictionary<string, object>();
		actObj["act"] = act;
		BattleActarray.Add(actObj);
		SendAct(act);
	}

	/// <summary>
	/// dd: dn は山札の残り。dn 0 の時 BattleMain はデッキダメージを見せる。
	/// </summary>
	private void AddDeckAct(BtPlayer player, BtCard damageCard, int damage)
	{
		List<object> cardArray = new List<object>();
		if(damageCard != null) {
			// value is the loss as a negative number, as in the other cardarray entries.
			cardArray.Add(CardObj(damageCard, "def", damageCard.hp, "value", -damage));
		}
		Dictionary<string, object> ddDic = new Dictionary<string, object>();
		ddDic["dn"] = (long)player.deckCards.Count;
		ddDic["cardarray"] = cardArray;
		AddAct(player, "dd", ddDic);
	}

	/// <summary>
	/// 効果の一覧 effectarray も付けた cardarray の1件 (BattleMain は一覧を丸ごと置き換える)。
	/// </summary>
	private static Dictionary<string, object> EffectCardObj(BtCard card, params object[] keyValues)
	{
		Dictionary<string, object> cardObj = CardObj(card, keyValues);
		List<object> effectArray = new List<object>();
		// Lists every current effect, not only the new one, because the receiver replaces its list
		// whole.
		foreach(BtEffect effect in card.effects) {
			Dictionary<string, object> effectInfo = new Dictionary<string, object>();
			effectInfo["index"] = (long)effect.userIndex;
			effectInfo["skill_id"] = (long)effect.skill.skillId;
			effectInfo["p1"] = (long)effect.p1;
			effectInfo["p2"] = (long)effect.p2;
			Dictionary<string, object> effectObj = new Dictionary<string, object>();
			effectObj["effect"] = effectInfo;
			effectArray.Add(effectObj);
		}
		((Dictionary<string, object>)cardObj["card"])["effectarray"] = effectArray;
		return cardObj;
	}

	/// <summary>
	/// cardarray の1件 {card:{index, key1:value1, …}}。値は MiniJSON と同じく long で持つ。
	/// </summary>
	private static Dictionary<string, object> CardObj(BtCard card, params object[] keyValues)
	{
		Dictionary<string, object> cardInfo = new Dictionary<string, object>();
		cardInfo["index"] = (long)card.index;
		// Keys and values alternate. Each value must be a boxed int, because the (int) unboxing
		// throws InvalidCastException for long, float or any other type. A trailing key without a
		// value is ignored.
		for(int i = 0; i + 1 < keyValues.Length; i += 2) {
			cardInfo[(string)keyValues[i]] = (long)(int)keyValues[i + 1];
		}
		Dictionary<string, object> cardObj = new Dictionary<string, object>();
		cardObj["card"] = cardInfo;
		return cardObj;
	}

	// ---- 準備・検索 ----

	private BtPlayer NewPlayer(Dictionary<string, object> statusObj, bool isNpc)
	{
		BtPlayer player = new BtPlayer();
		player.playerNum = ToInt(statusObj["player"]);
		player.group = ToInt(statusObj["group"]);
		player.isNpc = isNpc;
		player.jobCard = new BtCard();
		player.jobCard.owner = player;
		player.jobCard.index = ToInt(statusObj["index"]);
		// def serves as both current and maximum HP. The job card gets no LoadCard call, so it
		// keeps atk 0, cost 0 and no skills.
		player.jobCard.hp = ToInt(statusObj["def"]);
		player.jobCard.hpMax = player.jobCard.hp;
		player.jobCard.pos = JOB_POSITION;
		players.Add(player);
		return player;
	}

	/// <summary>
	/// node_data[key].cardarray のカード (index, card_id, lv) を cards に足す。
	/// </summary>
	private static void AddCards(BtPlayer player, List<BtCard> cards, Dictionary<string, object> nodeData, string key)
	{
		if(!nodeData.ContainsKey(key)) {
			return;
		}
		List<object> cardArray = (List<object>)((Dictionary<string, object>)nodeData[key])["cardarray"];
		foreach(Dictionary<string, object> cardObj in cardArray) {
			Dictionary<string, object> cardInfo = (Dictionary<string, object>)cardObj["card"];
			BtCard card = new BtCard();
			card.owner = player;
			// A missing index gives 0 (deck cards, renumbered on draw), and a missing lv gives 1;
			// card_id is required.
			card.index = cardInfo.ContainsKey("index") ? ToInt(cardInfo["index"]) : 0;
			card.cardId = ToInt(cardInfo["card_id"]);
			card.lv = cardInfo.ContainsKey("lv") ? ToInt(cardInfo["lv"]) : 1;
			LoadCard(card);
			cards.Add(card);
		}
	}

	private void SetDeck(BtPlayer player, Dictionary<string, object> nodeData, string key)
	{
		if(nodeData.ContainsKey(key)) {
			player.hasDeck = true;
			AddCards(player, player.deckCards, nodeData, key);
			Shuffle(player.deckCards);
		}
	}

	private void Shuffle(List<BtCard> cards)
	{
		// Fisher–Yates from the end: j ranges over 0..i, so each order is equally likely for the
		// seeded stream.
		for(int i = cards.Count - 1; 0 < i; i--) {
			int j = random.Next(i + 1);
			BtCard tmp = cards[i];
			cards[i] = cards[j];
			cards[j] = tmp;
		}
	}

	/// <summary>
	/// 引いたカードの index: そのプレイヤーの番号の続きで、このバトルでまだ誰も使っていない番号
	/// (BattleMain は捨て札も index で探すので使い回さない)。
	/// </summary>
	private int NewIndex(BtPlayer player)
	{
		// Example: lastIndex 5 with 6 and 7 already used returns 8 and sets lastIndex to 8.
		int index = player.lastIndex;
		do {
			index++;
		} while(usedIndexes.Contains(index));
		usedIndexes.Add(index);
		player.lastIndex = index;
		return index;
	}

	private BtCard FindCard(int index)
	{
		// Searches job, field and then hand cards; deck cards are never found.
		foreach(BtPlayer player in players) {
			if(player.jobCard.index == index) {
				return player.jobCard;
			}
			BtCard card = player.fieldCards.Find(c => c.index == index);
			if(card == null) {
				card = player.handCards.Find(c => c.index == index);
			}
			if(card != null) {
				return card;
			}
		}
		return null;
	}

	// ジョブカードと場のカード
	private static List<BtCard> PlayCards(BtPlayer player)
	{
		List<BtCard> cards = new List<BtCard> { player.jobCard };
		cards.AddRange(player.fieldCards);
		return cards;
	}

	private static bool IsEnergyStop(BtPlayer player)
	{
		return PlayCards(player).Exists(c => c.Has(SKILL_EFFECT.ENERGY_STOP));
	}

	private static BtCard GetFieldCard(BtPlayer player, int pos)
	{
		return player.fieldCards.Find(c => c.pos == pos);
	}

	/// <summary>
	/// 別グループで生きている最初のプレイヤー (居なければ別グループの最初)。
	/// </summary>
	private BtPlayer GetEnemy(BtPlayer player)
	{
		// With every player in one group it returns null, which Attack, the ENEMY target and
		// Retire all check for.
		BtPlayer enemy = players.Find(p => p.group != player.group && 0 < p.jobCard.hp);
		if(enemy == null) {
			enemy = players.Find(p => p.group != player.group);
		}
		return enemy;
	}

	/// <summary>
	/// MiniJSON の数値は long (小数は double)。
	/// </summary>
	private static int ToInt(object obj)
	{
		// Convert.ToInt32 rounds a double to the nearest even integer on halves and throws
		// OverflowException outside the int range.
		return Convert.ToInt32(obj);
	}

	// エンジン側のカード (ジョブカードも)
	private class BtCard
	{
		public BtPlayer			owner;
		public int				index;
		public int				cardId;
		public int				lv;
		public int				cost;
		public int				atk;
		public int				hp;
		public int				hpMax;
		/// <summary>
		/// Turns between attacks, read through SpeedMax.
		/// </summary>
		public int				charge		= 1;
		public int				pos;				// 1〜3 レーン, 11 ジョブ, 0 手札・山札
		public int				speed;
		/// <summary>
		/// -1 matches no turn, so cards that were never placed never count as just placed.
		/// </summary>
		public int				putTurn		= -1;
		/// <summary>
		/// Set by dev_speed. It freezes speed like SPEED_STOP, but has no countdown.
		/// </summary>
		public bool				isSpeedStop;
		public bool				isFalling;
		public List<BtSkill>	skills		= new List<BtSkill>();
		public List<BtEffect>	effects		= new List<BtEffect>();

		// 充填秒ごとに攻撃する
		public int SpeedMax { get { return Math.Max(1, charge); } }

		// BattleMain.BattleCard.Atk と同じ: STATUS_UP/DOWN の p1 を足し引きし、効果ごとに 1 未満にしない
		public int Atk
		{
			get {
				int addAtk = 0;
				foreach(BtEffect effect in effects) {
					if(effect.skill.effect == SKILL_EFFECT.STATUS_UP) {
						addAtk += effect.p1;
					}
					if(effect.skill.effect == SKILL_EFFECT.STATUS_DOWN) {
						addAtk -= effect.p1;
					}
					// The clamp sits inside the loop, so a card with no effects returns atk
					// unchanged, even 0. Order matters: atk 3 with STATUS_DOWN p1 5 and then
					// STATUS_UP p1 2 clamps addAtk to -2 and then raises it to 0, giving 3.
					if(atk + addAtk < 1) {
						addAtk = 1 - atk;
					}
				}
				return atk + addAtk;
			}
		}

		// BattleMain.BattleCard.HPMax と同じ: STATUS_UP/DOWN の p2、HPM_MOV は p1 にする。効果ごとに 1 未満にしない
		public int HPMax
		{
			get {
				int addHP = 0;
				foreach(BtEffect effect in effects) {
					if(effect.skill.effect == SKILL_EFFECT.STATUS_UP) {
						addHP += effect.p2;
					}
					if(effect.skill.effect == SKILL_EFFECT.STATUS_DOWN) {
						addHP -= effect.p2;
					}
					// HPM_MOV overrides what came before it in the list. hpMax 5 with STATUS_UP p2
					// 2, then HPM_MOV p1 3, then STATUS_UP p2 1 gives 4.
					if(effect.skill.effect == SKILL_EFFECT.HPM_MOV) {
						addHP = effect.p1 - hpMax;
					}
					if(hpMax + addHP < 1) {
						addHP = 1 - hpMax;
					}
				}
				return hpMax + addHP;
			}
		}

		public bool Has(SKILL_EFFECT kind)
		{
			return effects.Exists(e => e.skill.effect == kind);
		}

		// その種類の効果の p1 の合計
		public int Sum(SKILL_EFFECT kind)
		{
			int sum = 0;
			foreach(BtEffect effect in effects.FindAll(e => e.skill.effect == kind)) {
				sum += effect.p1;
			}
			return sum;
		}
	}

	private class BtPlayer
	{
		public int				playerNum;
		public int				group;
		public bool				isNpc;
		public BtCard			jobCard;
		public float			energy		= ENERGY_START;
		public int				spr;				// SP リザーブ (エネルギー 0.1 単位)
		public int				sp;
		public int				spId;
		/// <summary>
		/// No SP is possible until LoadSP sets a cost.
		/// </summary>
		public int				spCost		= int.MaxValue;
		public int				spRecast;
		public int				recastTime;
		public bool				hasDeck;
		/// <summary>
		/// Highest index given to this player so far; NewIndex continues from it.
		/// </summary>
		public int				lastIndex;
		public int				messageCount;		// 敵 (EnemyData) のセリフ・SE の数と、出した数
		public int				seCount;
		public int				messageNum;
		public int				seNum;
		public List<BtCard>		handCards	= new List<BtCard>();
		public List<BtCard>		fieldCards	= new List<BtCard>();
		public List<BtCard>		deckCards	= new List<BtCard>();
		public List<BtSkill>	spSkills	= new List<BtSkill>();
	}

	// 技 ("skill" テーブルの行。p1, p2 は EffP1, EffP2)
	private class BtSkill
	{
		public int				skillId;
		public SKILL_TRIGGER	trigger;
		public SKILL_CON		con1;
		public SKILL_CON		con2;
		public int				conP;
		public SKILL_TARGET		target;
		public SKILL_EFFECT		effect;
		public SKILL_CONTINUE	continuation;
		public int				p1;
		public int				p2;
		public int				value;
	}

	// カードが受けている効果 (userIndex は使ったカード)
	private class BtEffect
	{
		public BtSkill			skill;
		public int				userIndex;
		/// <summary>
		/// The effect's own copy of the skill's p1, spent by shields and counted down by CountDown.
		/// </summary>
		public int				p1;
		public int				p2;
	}

	private class BtInput
	{
		public BtPlayer						player;
		/// <summary>
		/// The number returned by ActManagerInput and echoed in SendInputResult.
		/// </summary>
		public int							inputNum;
		public Dictionary<string, object>	input;
	}
}
