/*
 * Shows a user's profile in a modal. Init sends a prf1110 request through NetworkManager with the
 * given user code. On success it stores the response, fills the texts, grade image and win bars,
 * spawns card images for the favorite card and the main deck, and adds button listeners. Every
 * click goes through ButtonEventAcceptance, which runs one event at a time by setting
 * flagBtnEventRun; only the card detail modal's Close callback clears it. Deck buttons, deck slots
 * and card_map entries are matched by position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PrideTor;

/// <summary>
/// Response type handed to Connect. grade is used as a 1-based index into gradeImageList, and at
/// grade 11 the trophy count shows point_l instead of point.
/// </summary>
[Serializable]
public class NodeDataPrf1110
{
	public int result { set; get; }
	public string name { set; get; }
	public string user_code { set; get; }
	public int grade { set; get; }
	public int point { set; get; }
	public int point_l { set; get; }
	public int win_num { set; get; }
	public int favorite_card_id { set; get; }
	public int favorite_card_lv { set; get; }

	/// <summary>
	/// SettingView skips the win bars when total_win_job is null and skips the deck when card_map
	/// is null.
	/// </summary>
	public List<JobWinData> total_win_job { set; get; }
	public List<MainDeckInCardData> card_map { set; get; }
	public int card_map_leader_id { set; get; }
}

public class JobWinData
{
	public string job_type { set; get; }
	public int win { set; get; }
}

public class MainDeckInCardData
{
	public int card_id { set; get; }
	public int card_lv { set; get; }
}

public class ProfileModal : MonoBehaviour
{
	//*************************************************
	//　シリアライズ項目

	// カード一覧を表示するオブジェクト
	[SerializeField] private GameObject cardImageUi;
	// カードの詳細を表示するオブジェクト
	[SerializeField] private GameObject cardDetailModal;


	//*************************************************
	//　ボタンごとの変数
	[SerializeField] private Button btnClose;
	/// <summary>
	/// SettingButtonEvent indexes entries 0 to 9, so at least ten buttons are needed.
	/// </summary>
	[SerializeField] private List<Button> btnMainDeckCardList = new List<Button>();
	[SerializeField] private Button btnFavoriteCard;

	//*************************************************
	//　ゲームオブジェクトごとの変数
	[SerializeField] private ScrollRect scrollRect;
	// ユーザーデータ以下
	[SerializeField] private Text txtUserName;
	[SerializeField] private Text txtUserId;
	[SerializeField] private Text txtContactId;
	[SerializeField] private Image imgGrade;
	[SerializeField] private Text txtTrophyCount;
	[SerializeField] private Text txtWinCount;
	// お気に入りカード以下
	[SerializeField] private Text txtFavoriteBase;
	[SerializeField] private GameObject objFavoriteCardParent;
	// 連勝記録以下
	[SerializeField] private Text txtWinDataBase;
	[SerializeField] private Text txtFighterWinCount;
	[SerializeField] private Image imgFighterWinCountBar;
	[SerializeField] private Text txtNinjaWinCount;
	[SerializeField] private Image imgNinjaWinCountBar;
	[SerializeField] private Text txtElfWinCount;
	[SerializeField] private Image imgElfWinCountBar;
	[SerializeField] private Text txtPriestWinCount;
	[SerializeField] private Image imgPriestWinCountBar;
	// メインデッキ以下
	[SerializeField] private Text txtMainDeckBase;
	/// <summary>
	/// One card image is spawned per entry and filled from card_map at the same index, so card_map
	/// must hold at least this many entries.
	/// </summary>
	[SerializeField] private List<GameObject> objMainDeckCardParentList = new List<GameObject>();
	[SerializeField] private Text txtMainDeckCostBase;
	[SerializeField] private Text txtMainDeckCostAverage;

	//*************************************************
	//　メンバ変数

	// 連打対策
	private bool flagBtnEventRun = false;

	// 取得するデータ
	private NodeDataPrf1110 nodeDataPrf1110 = new NodeDataPrf1110();

	// グレードの画像
	[SerializeField] private List<Sprite> gradeImageList = new List<Sprite>();

	// ゲージの表示方法
	[SerializeField] private GaugeType gaugeType;
	/// <summary>
	/// Selects how SettingWinCountAndBar fills the bars. Any value other than NumberOfVictories,
	/// None included, uses the ratio to the largest count.
	/// </summary>
	private enum GaugeType
	{
		None = -1,
		NumberOfVictories,
		MaximumValueRatio
	}

	// ボタンのイベント
	private enum ButtonType
	{
		/// <summary>
		/// None has no entry in ButtonEventAcceptance's table, so it only logs a warning.
		/// </summary>
		None = -1,
		Close,
		OpenDetail
	}

	//*************************************************
	//　メソッド


	// ユーザーデータをセットするメソッド
	public void Init(string someUserCode = "")
	{
		// Only a success callback is passed, so the view and listeners are set up only when the
		// request succeeds. Listeners are added rather than replaced, so each completed Init adds
		// another set.
		ConnectPrf1110(someUserCode, (response) =>
		{
			nodeDataPrf1110 = response;
			SettingView();
			SettingButtonEvent();
		});
	}

	private void SettingView()
	{
		/* ユーザーデータ */
		txtUserName.SetText(nodeDataPrf1110.name);
		// Grade 0 leaves the current sprite in place; otherwise, grade 3 for example uses
		// gradeImageList[2].
		if (nodeDataPrf1110.grade != 0)
			imgGrade.sprite = gradeImageList[nodeDataPrf1110.grade - 1];
		// This runs even for grade 0 and sizes the image to whatever sprite it already has.
		imgGrade.SetNativeSize();
		txtTrophyCount.SetText((nodeDataPrf1110.grade == 11 ? nodeDataPrf1110.point_l : nodeDataPrf1110.point));
		txtWinCount.SetText(nodeDataPrf1110.win_num);

		/* お気に入りデータ */
		if (nodeDataPrf1110.favorite_card_id != 0)
			CreateFavoriteCard();

		/* 連勝記録関連 */
		if (nodeDataPrf1110.total_win_job != null)
			SettingWinCountAndBar();

		/* メインデッキ関連 */
		if (nodeDataPrf1110.card_map != null)
			CreateMainDeckCard();
	}

	/* 連勝記録表示メソッド */
	private void SettingWinCountAndBar()
	{
		/* 値をfighter,ninja,elf,priestの順に連勝記録を格納 */
		List<int> countList = new List<int>() { 0, 0, 0, 0 };
		// A job missing from the list stays at 0, and when a job appears twice the later entry
		// wins.
		foreach (JobWinData data in nodeDataPrf1110.total_win_job)
		{
			// job_type must be a JOB_TYPE name, because Enum.Parse throws on any other string.
			// Names of other members reach the default case and only log.
			switch ((JOB_TYPE)Enum.Parse(typeof(JOB_TYPE), data.job_type))
			{
				case JOB_TYPE.FIGHTER:
					countList[0] = data.win;
					break;
				case JOB_TYPE.NINJA:
					countList[1] = data.win;
					break;
				case JOB_TYPE.ELF:
					countList[2] = data.win;
					break;
				case JOB_TYPE.PRIEST:
					countList[3] = data.win;
					break;
				default:
					Debug.Log("ProfileModal : SettingWinCountAndBar : Switch Case Not Found!!".Yellow());
					break;
			}
		}
		txtFighterWinCount.SetText(countList[0]);
		txtNinjaWinCount.SetText(countList[1]);
		txtElfWinCount.SetText(countList[2]);
		txtPriestWinCount.SetText(countList[3]);

		// Each bar shows its share of all wins. Example: counts 6, 3, 1 and 0 give 0.6, 0.3, 0.1
		// and 0.
		if (gaugeType == GaugeType.NumberOfVictories)
		{
			float sum = countList[0] + countList[1] + countList[2] + countList[3];
			// Testing for 0 first means the code never divides by a zero sum when no job has any
			// wins.
			imgFighterWinCountBar.fillAmount = (countList[0] == 0) ? (0) : (countList[0] / sum);
			imgNinjaWinCountBar.fillAmount = (countList[1] == 0) ? (0) : (countList[1] / sum);
			imgElfWinCountBar.fillAmount = (countList[2] == 0) ? (0) : (countList[2] / sum);
			imgPriestWinCountBar.fillAmount = (countList[3] == 0) ? (0) : (countList[3] / sum);
		}
		else
		{
			// Each bar shows its ratio to the largest count. Example: counts 6, 3, 1 and 0 give 1,
			// 0.5, about 0.17 and 0. When all counts are 0, each equals maxValue, so every bar is
			// set to 1.
			float maxValue = 0;
			foreach (int num in countList) if (maxValue < num) maxValue = num;
			imgFighterWinCountBar.fillAmount = (countList[0] == maxValue) ? (1) : (countList[0] == 0) ? (0) : (countList[0] / maxValue);
			imgNinjaWinCountBar.fillAmount = (countList[1] == maxValue) ? (1) : (countList[1] == 0) ? (0) : (countList[1] / maxValue);
			imgElfWinCountBar.fillAmount = (countList[2] == maxValue) ? (1) : (countList[2] == 0) ? (0) : (countList[2] / maxValue);
			imgPriestWinCountBar.fillAmount = (countList[3] == maxValue) ? (1) : (countList[3] == 0) ? (0) : (countList[3] / maxValue);
		}
	}

	/* ボタンのイベント設定 */
	private void SettingButtonEvent()
	{
		// モーダルを閉じるボタンのイベント
		btnClose.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Close));

		// お気に入りカードのイベント
		if (nodeDataPrf1110.favorite_card_id != 0)
			btnFavoriteCard.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail));

		// メインデッキのイベント
		btnMainDeckCardList[0].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[0] }));
		// Each listener reads card_map when it is clicked, not when it is added, so it uses
		// whatever response nodeDataPrf1110 holds at that moment.
		btnMainDeckCardList[1].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[1] }));
		btnMainDeckCardList[2].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[2] }));
		btnMainDeckCardList[3].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[3] }));
		btnMainDeckCardList[4].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[4] }));
		btnMainDeckCardList[5].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[5] }));
		btnMainDeckCardList[6].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[6] }));
		btnMainDeckCardList[7].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[7] }));
		btnMainDeckCardList[8].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[8] }));
		btnMainDeckCardList[9].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.OpenDetail, new object[] { nodeDataPrf1110.card_map[9] }));
	}

	/* お気に入りCardImageUIオブジェクトを生成するメソッド */
	private void CreateFavoriteCard()
	{
		GameObject obj = Instantiate(cardImageUi);
		// The copy is parented without keeping its world position, then its local position and
		// scale are reset so it sits at the parent's origin at scale 1.
		obj.transform.SetParent(objFavoriteCardParent.transform, false);
		obj.transform.localPosition = new Vector3(0, 0, 0);
		obj.transform.localScale = new Vector3(1, 1, 1);

		CardStatus status = new CardStatus(
			nodeDataPrf1110.favorite_card_id,
			nodeDataPrf1110.favorite_card_lv,
			0, 0, 0, 0
		);
		obj.GetComponent<CardImageUI>().SetStatus(status);
		// The card is activated explicitly, so an inactive cardImageUi template still produces a
		// visible card.
		obj.SetActive(true);
	}

	/* MainDeckCardImageUIオブジェクトを生成するメソッド */
	private void CreateMainDeckCard()
	{
		int index = 0;
		float costAverage = 0;
		foreach (GameObject mainDeckCardParent in objMainDeckCardParentList)
		{
			GameObject obj = Instantiate(cardImageUi);
			obj.transform.SetParent(mainDeckCardParent.transform, false);
			obj.transform.localPosition = new Vector3(0, 0, 0);
			obj.transform.localScale = new Vector3(1, 1, 1);

			CardStatus status = new CardStatus(
				nodeDataPrf1110.card_map[index].card_id,
				nodeDataPrf1110.card_map[index].card_lv,
				0, 0, 0, 0
			);
			// The displayed average is the summed cost divided by the number of slots. Example:
			// ten slots with a total cost of 45 give 4.5.
			costAverage += status.cost;
			obj.GetComponent<CardImageUI>().SetStatus(status);
			obj.SetActive(true);
			index++;
		}
		txtMainDeckCostAverage.SetText("{0}", (costAverage / objMainDeckCardParentList.Count));
	}

	/* ボタンのイベント受付けメソッド */
	private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null)
	{
		// The table is rebuilt on each call so the OpenDetail action can capture someParams. A
		// null someParams means the favorite card; otherwise its first element must be a
		// MainDeckInCardData.
		var dictionary = new Dictionary<ButtonType, Action>()
		{
			{ ButtonType.Close, () => ButtonEventClose() },
			{ ButtonType.OpenDetail, () => ButtonEventOpenDetail((someParams == null) ? null : (MainDeckInCardData)someParams[0]) },
		};

		if (dictionary.ContainsKey(someType))
		{
			// While an event is running, further clicks are logged and ignored.
			if (flagBtnEventRun)
			{
				Debug.Log("ProfileModal ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!".Yellow());
				return;
			}
			Debug.Log("ProfileModal ： ButtonEventAcceptance ： " + someType);
			// The flag is set before the action runs, and only the detail modal's Close callback
			// clears it. After ButtonEventClose the flag stays set, so later clicks are ignored.
			flagBtnEventRun = true;
			dictionary[someType]();
		}
		else
		{
			Debug.LogWarning("ProfileModal ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
		}
	}

	/* モーダルを閉じる */
	private void ButtonEventClose()
	{
		ModalWindow.SetClose(this.gameObject);
	}


	/* カードの詳細情報を表示する */
	private void ButtonEventOpenDetail(MainDeckInCardData someCardData)
	{
		// The card shown is the favorite card when someCardData is null, and the given deck card
		// otherwise. The local user's card list is searched by card ID first. If no card matches,
		// a CardStatus is built from the received ID and level, with the other four values at 0.
		// The last Init argument is true only when the profile's user_code equals the local
		// USER_CODE.
		GameObject modal = ModalWindow.ModalObject(cardDetailModal);

		// 詳細情報を表示させるカードのカードIDをセットする
		int cardId = (someCardData == null) ? nodeDataPrf1110.favorite_card_id : someCardData.card_id;
		// UserDataのカードから指定されたカードIDがあるか検索する
		CardStatus cardStatus = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(data => data.cardId == cardId);
		// カードが見つからない場合、受信したカードの情報を使う
		if (cardStatus == null)
		{
			// 渡された引数の受信と形式を合わせるためのクラス作成
			if (someCardData == null) cardStatus = new CardStatus(nodeDataPrf1110.favorite_card_id, nodeDataPrf1110.favorite_card_lv, 0, 0, 0, 0);
			else cardStatus = new CardStatus(someCardData.card_id, someCardData.card_lv, 0, 0, 0, 0);
		}
		// 閉じるボタンだけを表示する
		modal.GetComponent<CardDetailModal>().Init(cardStatus, (buttontype, selectedStatus) =>
		   {
			   // Close shuts the detail modal and clears flagBtnEventRun, so the profile accepts
			   // clicks again. Any other button type only logs a warning and leaves the flag set.
			   switch (buttontype)
			   {
				   case CardDetailModal.ButtonType.Close:
					   ModalWindow.SetClose(modal);
					   flagBtnEventRun = false;
					   break;
				   default:
					   Debug.LogWarning("ProfileModal ： ButtonEventOpenDetail : eventNumber： Switch Case Not Found!!");
					   break;
			   }
		   }, true, (nodeDataPrf1110.user_code == SingletonMonoBehaviour<UserData>.Instance.USER_CODE) ? true : false);
	}

	/* ユーザープロフィール取得通信 */
	private void ConnectPrf1110(string someUserCode, Action<NodeDataPrf1110> someSuccessAction)
	{
		// The request body nests the code and the user code under node_param, and someUserCode is
		// sent exactly as given.
		var eventData = new Dictionary<string, object>
		{
			{"code", "prf1110"},
			{"user_code", someUserCode},
		};
		var nodeData = new Dictionary<string, object>
		{
			{"node_param", eventData},
		};
		// ユーザープロフィール情報の取得
		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataPrf1110>(ConnectionCode.prf1110, nodeData, Success =>
		{
			// The received NodeDataPrf1110 is passed straight on to the callback given by Init.
			someSuccessAction(Success);
		}, true);
	}
}
