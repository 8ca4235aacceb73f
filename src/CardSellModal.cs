/*
 * Lets the player choose how many copies of one owned card to sell, shows the gold and ether that
 * sale would earn, and sends the sale to the server. Init must run first. It stores the card and
 * the close callback, creates the card image, sets the sell count to 1 through
 * SettingModalView(true), and wires every button to ButtonEventAcceptance, which dispatches by
 * ButtonType behind one busy flag. Selling may first show a confirmation listing up to four
 * warning conditions. Both the confirmed path and the no-warning path go through ConnectCrd1230.
 * It sends the crd1230 request, rebuilds the shared UserData card list from the reply, opens
 * CardSellResultModal with the gold and ether gained, and then calls the close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using PrideTor;

///------------------------------------------------------
/// <summary>
/// カード単体売却モーダル
/// </summary>
///------------------------------------------------------
public class CardSellModal : MonoBehaviour
{
	//============================================================================================
	#region　定数

	///<summary> 初期配布カード枚数定数 </summary>
	const int startCardCount = 25;

	#endregion

	//============================================================================================
	#region フィールド変数

	////////////////////
	/// シリアライズ

	/// <summary> カード売却結果モーダル </summary>
	[SerializeField] GameObject cardSellResultModal = null;

	/// <summary> カード画像UI </summary>
	[SerializeField] GameObject cardImageUi = null;

	/// <summary> 閉じるボタンオブジェクト </summary>
	[SerializeField] Button btnClose = null;

	/// <summary> キャンセルボタンオブジェクト </summary>
	[SerializeField] Button btnCancel = null;

	/// <summary> 売却ボタンオブジェクト </summary>
	[SerializeField] Button btnOk = null;

	/// <summary> カードオブジェクト(親) </summary>
	[SerializeField] GameObject cardObjectParent = null;

	/// <summary> 増加ボタンオブジェクト </summary>
	[SerializeField] Button btnIncrement = null;

	/// <summary> 減少ボタンオブジェクト </summary>
	[SerializeField] Button btnDecrement = null;

	/// <summary> 現在のカード数テキストオブジェクト </summary>
	[SerializeField] Text txtNowCount = null;

	/// <summary> 売却数テキストオブジェクト </summary>
	[SerializeField] Text txtSellCount = null;

	/// <summary> 獲得ゴールドテキストオブジェクト </summary>
	[SerializeField] Text txtGetGold = null;

	/// <summary> 獲得エーテルテキストオブジェクト </summary>
	[SerializeField] Text txtGetEther = null;

	////////////////////
	/// 通常変数

	/// <summary> 連続してタップできないようにするフラグ </summary>
	bool flagBtnEventRun = false;

	/// <summary> カードステータス </summary>
	CardStatus cardStatus = new CardStatus();

	/// <summary> 売却数 </summary>
	int sellCount = 0;

	/// <summary> 必要素材数リストのリスト型 </summary>
	readonly List<List<int>> reinforceRequiredCountList = new List<List<int>>
	{
		new List<int> { 20, 30, 1 },	// Noneレア (合成最大数, 強化最大数, 素材点)
		new List<int> { 4 , 5 , 1 },	// Bronzeレア
		new List<int> { 3 , 4 , 1 },	// Silverレア
		new List<int> { 2 , 3 , 1 },	// Goldレア
	};

	/// <summary> モーダルを閉じるイベント </summary>
	System.Action closeEvent;

	#endregion

	//============================================================================================
	#region ▼非公変数メソッド

	/// <summary> ユーザーのカードデータを更新する </summary>
	void UpdateUserCardData(List<UserCardData> someLstUserCardData)
	{
		// クリア
		UserData.Instance.Usercarddata.Clear();

		// 構築
		foreach (var temp in someLstUserCardData)
		{
			// The cached card list is emptied and rebuilt wholly from the server reply, so any
			// card missing from the reply disappears locally.
			UserData.Instance.Usercarddata.Add(new CardStatus(temp.card_id, temp.card_lv, temp.index, temp.premium, temp.num, temp.favorite));
		}

		// デッキにセットされているカードをマークする
		CardStatus.SetIsDeckUse(UserData.Instance.Usercarddata, UserData.Instance.Userdeckdata);
	}

	/// <summary> 現在のレベルで消費した数を取得する </summary>
	private int GetNumberConsumedForTheCurrentLevel()
	{
		// Sums, for each level already gained, the entry for that level in the rarity's row minus
		// one. For example, rare 2 uses the Bronze row {4, 5, 1}; at lv 3 this gives
		// (4-1)+(5-1)=7.
		int result = 0;
		// Rows hold three entries, so lv must be at most 4, and rare must be between 1 and 4 to
		// select a row; lv 1 yields 0.
		for (int i = 0; i < cardStatus.lv - 1; i++)
		{
			// rare 1 maps to the None row at index 0.
			result += reinforceRequiredCountList[cardStatus.rare - 1][i] - 1;
		}
		// SettingModalView multiplies this count by the per-copy sell price, and only when every
		// copy is being sold.
		return result;
	}

	#endregion
	
	//============================================================================================
	#region ▲公開メソッド
	
	/// <summary> 初期設定 </summary>
	public void Init(CardStatus someCardStatus, Action someCloseEvent)
	{
		// データ格納
		cardStatus = someCardStatus;

		// アクションイベント格納
		closeEvent = someCloseEvent;

		// カード詳細情報設定
		SettingCardView();
		
		// モーダルの情報
		SettingModalView(true);

		// ボタンイベント
		SettingButtonEvent();
	}

	#endregion

	//============================================================================================
	#region ▼ビューセッティング

	/// <summary> カードビューのセッティング </summary>
	void SettingCardView()
	{
		// Clones the cardImageUi template; each call adds one more image under cardObjectParent.
		var cardImageInstance = Instantiate(cardImageUi);

		// 親格納
		cardImageInstance.transform.SetParent(cardObjectParent.transform, false);

		// リセット
		cardImageInstance.transform.localPosition = new Vector3(0f, 0f, 0f);
		// The clone is parented with worldPositionStays false, so it is placed relative to the
		// parent before its position and scale are reset.
		cardImageInstance.transform.localScale = new Vector3(1f, 1f, 1f);
		
		// 情報にセットする
		cardImageInstance.GetComponent<CardImageUI>().SetStatus(cardStatus, CARD_IMAGE_TYPE.DEFAULT);

		// 表示
		cardImageInstance.SetActive(true);
	}

	/// <summary> モーダルセッティング </summary>
	void SettingModalView(bool someInclementOrDeclement)
	{
		// 売却数
		sellCount = someInclementOrDeclement ? sellCount + 1 : sellCount - 1;

		// ボタン状態リセット
		btnIncrement.interactable = true;
		btnDecrement.interactable = true;
		// All three buttons are re-enabled first, so each call recomputes their state from scratch
		// rather than from the previous click.
		btnOk.interactable = true;

		//--------------------------------------------------------------------
		// 初期配布カードかロック中⇒売却数が所持枚数-1になるまで
		if (cardStatus.isDeckUse || cardStatus.favorite == 1 || cardStatus.index <= startCardCount)
		{
			// 選択中のカードが1枚以下
			if (cardStatus.num == 1)
			{
				// A protected card with one copy cannot be sold at all, so even OK is disabled.
				btnIncrement.interactable = false;
				btnDecrement.interactable = false;
				btnOk.interactable = false;
			}
			// 2枚以上
			else
			{
				// A protected card always keeps at least one copy. With num 3, the sell count can
				// reach 2 and then increment is disabled.
				if (sellCount >= cardStatus.num - 1)
				{
					btnIncrement.interactable = false;
				}
				// The sell count never goes below 1, because decrement is disabled once it reaches
				// 1.
				if (sellCount <= 1)
				{
					btnDecrement.interactable = false;
				}
			}
		}
		//--------------------------------------------------------------------
		// フロアで手に入れたカード⇒売却数が所持枚数になるまで
		else
		{
			// 選択中のカードが1枚以下
			if (cardStatus.num == 1)
			{
				// OK stays enabled here, so an unprotected single copy can be sold with a count of
				// 1.
				btnIncrement.interactable = false;
				btnDecrement.interactable = false;
			}
			// 2枚以上
			else
			{
				// An unprotected card may sell every copy, up to num.
				if (sellCount >= cardStatus.num)
				{
					btnIncrement.interactable = false;
				}
				if (sellCount <= 1)
				{
					btnDecrement.interactable = false;
				}
			}
		}

		// 所持枚数
		txtNowCount.SetText(cardStatus.num);

		// 獲得ゴールド
		int gold = cardStatus.sellG * sellCount;

		// 獲得エーテル
		int ether = cardStatus.sellS * sellCount;

		// 売却対象がカードの所持枚数と同数以上の場合
		if (sellCount >= cardStatus.num)
		{
			// Selling all copies also refunds the material spent on levels. With sellG 10, a count
			// of 3 out of 3, and a consumed count of 7, gold is 30+70=100.
			gold += cardStatus.sellG * GetNumberConsumedForTheCurrentLevel();
			ether += cardStatus.sellS * GetNumberConsumedForTheCurrentLevel();
		}

		// These are previews only; the result modal later shows the server's actual difference.
		txtGetGold.SetText("{0}", gold);
		txtGetEther.SetText("{0}", ether);

		// 売却数
		txtSellCount.SetText(sellCount);
	}

	/// <summary> ボタンイベントのセッティング </summary>
	void SettingButtonEvent()
	{
		// 閉じるボタン
		btnClose.onClick.AddListener(() =>
		{
			// Close and Cancel map to the same action in the dispatch table.
			ButtonEventAcceptance(ButtonType.Close);
		});

		// キャンセルボタン
		btnCancel.onClick.AddListener(() =>
		{
			ButtonEventAcceptance(ButtonType.Cancel);
		});

		// 売却ボタン
		btnOk.onClick.AddListener(() =>
		{
			// OK leads to the sale confirmation flow, not straight to the server.
			ButtonEventAcceptance(ButtonType.OK);
		});

		// 売却数増加ボタン
		btnIncrement.onClick.AddListener(() =>
		{
			// Only the increment and decrement paths clear flagBtnEventRun again. After Close,
			// Cancel or OK it stays set, and later taps are ignored.
			ButtonEventAcceptance(ButtonType.Inclement);
		});

		// 売却数減少ボタン
		btnDecrement.onClick.AddListener(() =>
		{
			ButtonEventAcceptance(ButtonType.Declement);
		});
	}
	
	#endregion

	//============================================================================================
	#region ▼ボタンイベント

	/// <summary> ボタンの種類 </summary>
	public enum ButtonType
	{
		/// <summary>
		/// None has no entry in the dispatch table, so passing it reaches the warning branch.
		/// </summary>
		None = -1,

		Close,         // 閉じる
		Cancel,        // キャンセル
		OK,            // OK
		Inclement,     // 増加
		Declement,     // 減少
	}

	/// <summary> ボタンイベントの処理 </summary>
	void ButtonEventAcceptance(ButtonType someType, object[] someParams = null)
	{
		// ボタン処理に対する辞書型アクション
		var actionDictionary = new Dictionary<ButtonType, Action>()
		{
			{ ButtonType.Close,      () => { ButtonEventModalClose(); } },
			{ ButtonType.Cancel,     () => { ButtonEventModalClose(); } },
			{ ButtonType.OK,         () => { ButtonEventSellRun(); } },
			{ ButtonType.Inclement,  () => { ButtonEventSellCountControl(true); } },
			{ ButtonType.Declement,  () => { ButtonEventSellCountControl(false); } },
		};

		//-------------------------------------------------------
		// 辞書型アクションのキーが存在しているかどうか
		if (actionDictionary.ContainsKey(someType))
		{
			// 連続してタップできないようにする
			if (flagBtnEventRun) { Debug.Log(("CardSellModal ： ButtonEventAcceptance ： " + "flagBtnEventRun = ON : You can not run a new button event!!").Yellow()); return; }
			// The flag is set before the action runs, so a second tap during a confirmation or a
			// server call is rejected.
			flagBtnEventRun = true;

			// ボタン事象
			actionDictionary[someType]();

			Debug.Log("CardSellModal ： ButtonEventAcceptance ： " + someType);
		}
		//-------------------------------------------------------
		// 無かった場合
		else
		{
			// Unknown types are logged and never set the busy flag.
			Debug.LogWarning("CardSellModal ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
		}
	}

	/// <summary> ボタンイベント : 閉じる、キャンセル </summary>
	void ButtonEventModalClose()
	{
		// Calls the delegate passed to Init; Init must have run with a non-null callback.
		closeEvent();
	}
	
	/// <summary> ボタンイベント : 売却実行 </summary>
	void ButtonEventSellRun()
	{
		// デッキにセットされているかのフラグ
		var isDeckUseFlag = cardStatus.isDeckUse;

		// ロックされているかのフラグ
		var isLockFlag = cardStatus.favorite == 1 ? true : false;

		// レア以上かのフラグ
		var isRareFlag = cardStatus.rare >=  2 ? true : false;

		// サーバー側と通信後に売却しなければならないカードが残るかのフラグ
		var isResidueFlag = cardStatus.num <= sellCount ? true : false;

		// 状態フラグリスト
		List<bool> flags = new List<bool>
		{
			isDeckUseFlag,
			isLockFlag,
			isRareFlag,
			isResidueFlag,
		};

		// trueの数をカウントする
		var flagTrueCount = flags.FindAll((flag) => flag).Count;

		//-----------------------------------------------------
		// 条件が合っていない場合
		if (flagTrueCount == 0)
		{
			// サーバーの通信
			ConnectCrd1230(() => { closeEvent(); });
		}
		//-----------------------------------------------------
		// 条件が合っている場合
		else
		{
			// 1つ
			if (flagTrueCount == 1)
			{
				// テキスト部
				string text = string.Empty;
				// With exactly one flag true, only one of these four lines adds text, so the
				// message names that single condition.
				if (isDeckUseFlag) { text += "デッキにセットされているカードが\n選択されています\n本当に売却してもよろしいでしょうか？"; }
				if (isLockFlag)    { text += "ロックされているカードが\n選択されています\n本当に売却してもよろしいでしょうか？"; }
				if (isRareFlag)    { text += "レア以上のカードが選択されています\n本当に売却してもよろしいでしょうか？"; }
				// This flag means the sell count reaches or exceeds the copies owned, so the card
				// leaves the collection entirely.
				if (isResidueFlag) { text += "対象のカードがすべて選択されています\ns再度入手してもカードはLv1からとなります\n本当に売却してもよろしいでしょうか？"; }

				// Both the OK and Cancel callbacks end by calling closeEvent; OK sells first.
				ModalWindow.ModalOkCancel("売却確認", text, (() => 
				{
					// サーバーの通信
					ConnectCrd1230(() => { closeEvent(); });
				}), (() => { closeEvent(); }));
			}
			//-----------------------------------------------------
			// 複数
			else
			{
				// 複数の条件がリストになっている状態
				var flagText = "以下の条件がカードに含まれています\n\n";

				// テキスト部
				if (isDeckUseFlag) { flagText += "デッキにセットされている\n"; }
				// With two or more flags, each true condition appends one short line to a combined
				// list.
				if (isLockFlag)    { flagText += "ロックされている\n"; }
				if (isRareFlag)    { flagText += "レア以上のカード\n"; }
				if (isResidueFlag) { flagText += "対象カードが全て選択\n"; }

				// The shared question line is appended after the list of conditions.
				ModalWindow.ModalOkCancel("売却確認", flagText + "\n本当に売却してもよろしいでしょうか？", (() => 
				{
					// サーバーの通信
					ConnectCrd1230(() => { closeEvent(); });
				}), (() => { closeEvent(); }));
			}
		}
	}

	/// <summary> ボタンイベント : 売却数変更 </summary>
	void ButtonEventSellCountControl(bool someInclementOrDeclement)
	{
		// モーダルセッティング
		SettingModalView(someInclementOrDeclement);

		// フラグ
		flagBtnEventRun = false;
	}

	#endregion
	
	//============================================================================================
	#region ▼サーバー通信

	/// <summary> サーバー通信の制御 </summary>
	void ConnectAcceptance<T>(ConnectionCode someConnectionCode, Action<T> someSuccessAction)
	{
		// コード
		var processCode = string.Empty;
		// Only crd1230 is mapped; any other code leaves processCode empty and logs a warning.
		switch (someConnectionCode)
		{
			// The resulting request is {"node_param": {"code": "crd1230", "sell_list": [{"index":
			// ..., "num": ...}]}}.
			case ConnectionCode.crd1230: processCode = "crd1230"; break;
			default: Debug.LogWarning("CardDetailModal ： ConnectAcceptance ： " + someConnectionCode + " ： Switch Case Not Found!!"); break;
		}

		// パラメーターの基礎セット
		var nodeDataParam = new Dictionary<string, object>() { { "code", processCode } };

		// リクエストデータのセット
		RequestDataSetting(someConnectionCode, ref nodeDataParam);

		// パラメーター
		var param = new Dictionary<string, object>() { { "node_param", nodeDataParam } };

		// 通信
		NetworkManager.Instance.Connect<T>(someConnectionCode, param, (T Success) => { someSuccessAction(Success); }, true);
	}

	/// <summary> リクエストデータのセット </summary>
	void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam)
	{
		//---------------------------------------------------
		// [ crd1230 : カード売却 ]
		if (someConnectionCode == ConnectionCode.crd1230)
		{
			// 詳細情報
			var list = new List<object>()
			{
				new Dictionary<string, object>
				{
					{ "index", cardStatus.index },
					{ "num", sellCount },
				},
			};

			// 格納
			someParam.Add("sell_list", list);
			// sell_list always holds one entry: this card's index and the current sellCount.
			return;
		}
	}
	
	/// <summary> サーバーの通信 : crd1230 : カード売却 </summary>
	void ConnectCrd1230(Action someConnectEndAction)
	{
		// 売却前の情報
		var sellBeforeGold  = UserData.Instance.Nodehead.gold;
		// Gold and craft points are captured before the request so the success callback can
		// compute what the sale added, as the reply's totals minus these.
		var sellBeforeEther = UserData.Instance.Nodehead.craft_point;

		// サーバーの通信
		ConnectAcceptance<NodeDataCRD1230>(ConnectionCode.crd1230, (NodeDataCRD1230 Success) =>
		{
			// SE
			SoundManager.Instance.PlaySE("se119", 0f, false);

			// ユーザーのカードデータ
			UpdateUserCardData(Success.user_card_data);

			// 結果モーダル(モーダル情報をクローンしてパネルセット)
			ModalWindow.ModalObject(cardSellResultModal,
				"Modal BG", "Modal Main", null, null).GetComponent<CardSellResultModal>().Init(
					Success.gold - sellBeforeGold, Success.craft_point - sellBeforeEther);

			// モーダルを閉じるイベント
			someConnectEndAction();
		});
	}

	#endregion
}
