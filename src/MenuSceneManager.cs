/*
 * Runs the menu scene, which has an entrance, present and present-history lists, a purchase log
 * with a per-day detail, a shop split into an age check, a gem store and a special exchange, and a
 * config screen. SettingDisplay is the single entry point for each screen: it wires a screen's
 * buttons once, guarded by its flagInit, then mostly calls the server through Connect and calls
 * ShowDisplay from the response callback. The shared popups also wire their listeners once and
 * read per-request fields such as receiveList, selectProduct, selectSPShopData and twoBtnOkAction,
 * so each must be set before its popup's OK is pressed. The class is also the Unity IAP store
 * listener: it builds the gem product list and confirms purchases after the server accepts them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// メニューシーン: プレゼント、購入履歴、ショップ、設定の各画面とポップアップをつなぐ
/// </summary>
public class MenuSceneManager : SceneRoot, IStoreListener
{
	// 並びは画面リスト (Displays) と戻り先 (backDisplayList) の並び
	private enum DisplayType
	{
		/// <summary>
		/// None is -1 so that Entrance starts at 0, which lets every other value index both
		/// Displays and backDisplayList directly.
		/// </summary>
		None = -1,

		Entrance,
		Present,
		PresentHistory,
		Purchaselog,
		PurchaselogDetail,
		Shop,
		ShopAgeConfirm,
		ShopNormal,
		ShopSpecial,
		Config,
	}

	/// <summary>
	/// Back target for each DisplayType, indexed by (int)DisplayType. For example, ShopNormal (7)
	/// maps to Shop, so the back button on the gem store returns to the shop top. A None entry
	/// means "no back button", and ShowDisplay hides the button for it.
	/// </summary>
	private static readonly DisplayType[] backDisplayList =
	{
		DisplayType.None, DisplayType.Entrance, DisplayType.Present, DisplayType.Entrance, DisplayType.Purchaselog,
		DisplayType.Entrance, DisplayType.Shop, DisplayType.Shop, DisplayType.Shop, DisplayType.Entrance,
	};

	private const int recoveryCrystal = 1;	// LP全回復に使うジェムの数
	/// <summary>
	/// Only used to decide whether the purchase popup adds the note for minors.
	/// </summary>
	private const int adultAge = 20;

	[SerializeField]
	private GameObject headerObject;
	[SerializeField]
	private Button btnBack;

	[SerializeField]
	private MenuEntranceDisplay entranceDisplay;
	[SerializeField]
	private MenuPresentDisplay presentDisplay;
	[SerializeField]
	private MenuPresentHistoryDisplay presentHistoryDisplay;
	[SerializeField]
	private MenuPurchaselogDisplay purchaselogDisplay;
	[SerializeField]
	private MenuPurchaselogDetailDisplay purchaselogDetailDisplay;
	[SerializeField]
	private MenuShopDisplay shopDisplay;
	[SerializeField]
	private MenuShopAgeConfirmDisplay shopAgeConfirmDisplay;
	[SerializeField]
	private MenuShopNormalDisplay shopNormalDisplay;
	[SerializeField]
	private MenuShopSpecialDisplay shopSpecialDisplay;
	[SerializeField]
	private MenuConfigDisplay configDisplay;

	[SerializeField]
	private MenuPresentReceivePopup presentReceivePopup;
	[SerializeField]
	private MenuShopBuyPopup shopBuyPopup;
	[SerializeField]
	private MenuShopRecoveryPopup shopRecoveryPopup;
	[SerializeField]
	private MenuConfigPLNameChangePopup plNameChangePopup;
	[SerializeField]
	private MenuConfigInheritingConfirmPopup inheritingConfirmPopup;
	[SerializeField]
	private MenuConfigInheritingCompletePopup inheritingCompletePopup;
	[SerializeField]
	private MenuCommonOneBtnPopup oneBtnPopup;
	[SerializeField]
	private MenuCommonTwoBtnPopup twoBtnPopup;

	[SerializeField]
	private GameObject prefabWebview;
	[SerializeField]
	private GameObject prefabProfile;

	/// <summary>
	/// Set to true by the first entrance response; SceneStart yields until then.
	/// </summary>
	private bool flagLoaded = false;
	/// <summary>
	/// Drives the back button: its listener looks up backDisplayList with this value when clicked.
	/// </summary>
	private DisplayType nowDisplayType = DisplayType.None;

	private List<PresentData> presentList = new List<PresentData>();
	private List<PresentData> receiveList = new List<PresentData>();	// 受け取り確認中のプレゼント
	private List<List<NodeDataPNT1120.purchaseList>> purchaseDayList = new List<List<NodeDataPNT1120.purchaseList>>();	// 日ごとの購入履歴
	private List<ShopData> shopDataList = new List<ShopData>();
	private IStoreController storeController;
	/// <summary>
	/// Product chosen in the buy popup. The popup's OK listener reads this field, not a captured
	/// value, because that listener is attached only once.
	/// </summary>
	private Product selectProduct;
	/// <summary>
	/// Exchange row chosen in the special shop, which ConnectSHP1210 later reads for both the
	/// request and the card-refresh check.
	/// </summary>
	private NodeDataSHP1110.SPShopData selectSPShopData;
	/// <summary>
	/// Callback for the shared two-button popup. Each OpenTwoBtnPopup call overwrites it, so only
	/// the most recently opened request runs on OK.
	/// </summary>
	private Action twoBtnOkAction;
	private int age;	// 年齢確認で入力された年齢

	/// <summary>
	/// Builds a fresh array on each access, and its order must match DisplayType from Entrance (0)
	/// to Config (9). ShowDisplay activates the view whose index equals the enum value, so
	/// reordering either side shows the wrong screen.
	/// </summary>
	private MonoBehaviour[] Displays
	{
		get
		{
			return new MonoBehaviour[] { entranceDisplay, presentDisplay, presentHistoryDisplay, purchaselogDisplay, purchaselogDetailDisplay,
				shopDisplay, shopAgeConfirmDisplay, shopNormalDisplay, shopSpecialDisplay, configDisplay };
		}
	}

	/// <summary>
	/// シーン開始時に走る関数: 入口画面をプレゼント未受取件数つきで表示する
	/// </summary>
	public override IEnumerator SceneStart()
	{
		// 画面もポップアップも、開くまでは隠しておく
		foreach (var view in Displays.Concat(new PopupBase[] { presentReceivePopup, shopBuyPopup, shopRecoveryPopup, plNameChangePopup, inheritingConfirmPopup, inheritingCompletePopup, oneBtnPopup, twoBtnPopup }))
		{
			view.gameObject.SetActive(false);
		}
		// Fills the header from the cached user data before any screen request returns.
		UpdateHeader();
		headerObject.GetComponent<Header>().SettingTitleView("メニュー");
		// The lambda reads nowDisplayType at click time, so one listener serves every screen.
		btnBack.onClick.AddListener(() => SettingDisplay(backDisplayList[(int)nowDisplayType]));
		SettingDisplay(DisplayType.Entrance);

		// Holds the scene start open until DisplaySettingEntrance's callback sets flagLoaded, so
		// the scene does not count as started before the entrance screen is shown.
		while (!flagLoaded)
		{
			yield return null;
		}
	}

	public override IEnumerator SceneEnd()
	{
		yield break;
	}

	/// <summary>
	/// 画面ごとの設定 (通信して中身を入れてから表示する)
	/// </summary>
	private void SettingDisplay(DisplayType someDisplayType)
	{
		// PurchaselogDetail has no case because it needs a chosen day and is opened only from a
		// purchase-log row; it is never a back target. None also falls to the warning.
		switch (someDisplayType)
		{
			case DisplayType.Entrance: DisplaySettingEntrance(); break;
			case DisplayType.Present: DisplaySettingPresent(false); break;
			case DisplayType.PresentHistory: DisplaySettingPresent(true); break;
			case DisplayType.Purchaselog: DisplaySettingPurchaselog(); break;
			case DisplayType.Shop: DisplaySettingShop(); break;
			case DisplayType.ShopAgeConfirm: DisplaySettingShopAgeConfirm(); break;
			case DisplayType.ShopNormal: DisplaySettingShopNormal(); break;
			case DisplayType.ShopSpecial: DisplaySettingShopSpecial(); break;
			case DisplayType.Config: DisplaySettingConfig(); break;
			default: Debug.LogWarning("MenuSceneManager ： SettingDisplay ： " + someDisplayType + " ： Switch Case Not Found!!"); break;
		}
	}

	/// <summary>
	/// 指定した画面だけを表示する。入口画面では戻るボタンを出さない
	/// </summary>
	private void ShowDisplay(DisplayType someDisplayType)
	{
		// Recorded before the views switch, so the back listener afterwards uses the screen just
		// shown.
		nowDisplayType = someDisplayType;
		var displays = Displays;
		for (int i = 0; i < displays.Length; i++)
		{
			displays[i].gameObject.SetActive(i == (int)someDisplayType);
		}
		// Hides the back button on Entrance, whose back target is None.
		btnBack.gameObject.SetActive(backDisplayList[(int)someDisplayType] != DisplayType.None);
	}

	private void DisplaySettingEntrance()
	{
		// Adding listeners only on the first visit keeps repeat visits from stacking duplicate
		// handlers on the same buttons.
		if (!entranceDisplay.flagInit)
		{
			entranceDisplay.flagInit = true;
			entranceDisplay.btnGotoPresent.onClick.AddListener(() => SettingDisplay(DisplayType.Present));
			entranceDisplay.btnGotoShop.onClick.AddListener(() => SettingDisplay(DisplayType.Shop));
			entranceDisplay.btnGotoConfig.onClick.AddListener(() => SettingDisplay(DisplayType.Config));
			entranceDisplay.btnGotoPurchaselog.onClick.AddListener(() => SettingDisplay(DisplayType.Purchaselog));
			entranceDisplay.btnOpenProfile.onClick.AddListener(() => ModalWindow.ModalObject(prefabProfile).GetComponent<ProfileModal>().Init());
			entranceDisplay.btnOpenInfo.onClick.AddListener(() => OpenWebview("お知らせ", Config.INFO));
			entranceDisplay.btnOpenHelp.onClick.AddListener(() => OpenWebview("ヘルプ", Config.HELP()));
			entranceDisplay.btnOpenRule.onClick.AddListener(() => OpenWebview("利用規約", Config.RULE()));
			entranceDisplay.btnOpenEnquiry.onClick.AddListener(() => OpenTwoBtnPopup("お問い合わせ", "お問い合わせのページを起動します。\nよろしいですか？\n※外部ページを表示します",
				() => Application.OpenURL(Config.CONTACT())));
		}

		// The unreceived-present count comes from the length of the returned list, and the screen
		// appears only after this response arrives.
		Connect<NodeDataGFT1120>(ConnectionCode.gft1120, null, (Success) =>
		{
			entranceDisplay.SettingAttension(Success.list.Count, 0);
			ShowDisplay(DisplayType.Entrance);
			flagLoaded = true;
		});
	}

	/// <summary>
	/// プレゼント一覧 (someHistory: 受け取り済みの履歴)
	/// </summary>
	private void DisplaySettingPresent(bool someHistory)
	{
		if (!presentDisplay.flagInit)
		{
			presentDisplay.flagInit = true;
			presentDisplay.btnGotoHistory.onClick.AddListener(() => SettingDisplay(DisplayType.PresentHistory));
			presentDisplay.btnBulkReceive.onClick.AddListener(() => OpenPresentReceivePopup(presentList));
		}

		// The flag is sent as 1 or 0, and the same request serves both the open list and the
		// received history; the callback picks the target screen from someHistory.
		Connect<NodeDataGFT1110>(ConnectionCode.gft1110, new Dictionary<string, object> { { "history", someHistory ? 1 : 0 } }, (Success) =>
		{
			if (someHistory)
			{
				CreatePresentItems(presentHistoryDisplay.objScrollContent, presentHistoryDisplay.prefabScrollItem, presentHistoryDisplay.prefabScrollItemDummy, Success.list, false);
				ShowDisplay(DisplayType.PresentHistory);
			}
			else
			{
				SettingPresentList(Success.list);
				ShowDisplay(DisplayType.Present);
			}
		});
	}

	private void SettingPresentList(List<PresentData> someList)
	{
		// Kept so the bulk-receive button, whose listener was attached once, always offers the
		// latest open list.
		presentList = someList;
		CreatePresentItems(presentDisplay.objScrollContent, presentDisplay.prefabScrollItem, presentDisplay.prefabScrollItemDummy, someList, true);
		// With an empty list, the badge is hidden and bulk receive is disabled, so a receive
		// request is never sent with no ids from that button.
		presentDisplay.objUnopendCount.SetActive(someList.Count != 0);
		presentDisplay.txtUnopendCount.SetText(someList.Count);
		presentDisplay.btnBulkReceive.interactable = someList.Count != 0;
	}

	private void CreatePresentItems(GameObject someContent, GameObject somePrefab, GameObject somePrefabDummy, List<PresentData> someList, bool someReceivable)
	{
		DeleteChildObject(someContent);
		foreach (var data in someList)
		{
			// Each row keeps its PresentData, and its receive button opens the popup for that
			// single present.
			var item = Instantiate(somePrefab, someContent.transform).GetComponent<MenuPresentScrollItemPrefab>();
			item.presentData = data;
			item.txtItemData.SetText("{0} ×{1}", ItemType.GetItemName(data.item_type, data.item_id), data.item_num);
			item.txtDetailData.SetText(data.message);
			item.txtDateData.SetText(UnixTime.FromUnixTime(data.close_date).ToString("yyyy/MM/dd HH:mm"));
			// History rows hide the receive button, but the listener below is still attached to
			// it.
			item.btnReceive.gameObject.SetActive(someReceivable);
			item.btnReceive.onClick.AddListener(() => OpenPresentReceivePopup(new List<PresentData> { item.presentData }));
		}
		// 一件もない時は「ありません」の行
		if (someList.Count == 0)
		{
			Instantiate(somePrefabDummy, someContent.transform);
		}
	}

	private void OpenPresentReceivePopup(List<PresentData> someList)
	{
		if (!presentReceivePopup.flagInit)
		{
			presentReceivePopup.flagInit = true;
			presentReceivePopup.btnClose.onClick.AddListener(() => presentReceivePopup.gameObject.SetActive(false));
			presentReceivePopup.btnOk.onClick.AddListener(() => ConnectGFT1210());
		}

		// Copies the list so that later reassignment of presentList by SettingPresentList does not
		// change what the open popup will send.
		receiveList = new List<PresentData>(someList);
		presentReceivePopup.txtTitle.SetText("プレゼント受け取り");
		// With exactly one present the popup names it, for example "Potion ×3"; with two or more
		// it asks about receiving all of them.
		presentReceivePopup.txtMain.SetText(receiveList.Count == 1
			? string.Format("{0} ×{1}\nを受け取りますか？", ItemType.GetItemName(receiveList[0].item_type, receiveList[0].item_id), receiveList[0].item_num)
			: "プレゼントをすべて受け取りますか？");
		presentReceivePopup.gameObject.SetActive(true);
	}

	/// <summary>
	/// プレゼント受け取り: 残りの一覧とユーザーのカード・アイテムを更新し、受け取った物を知らせる
	/// </summary>
	private void ConnectGFT1210()
	{
		// Sends every id in receiveList as a list of objects under present_id, for one present or
		// many.
		var param = new Dictionary<string, object> { { "present_id", receiveList.Select(data => (object)data.id).ToList() } };
		Connect<NodeDataGFT1210>(ConnectionCode.gft1210, param, (Success) =>
		{
			presentReceivePopup.gameObject.SetActive(false);
			// Card data is rebuilt from the response, item data is replaced, and the header is
			// redrawn before the list refresh so the counts match the new state.
			UpdateUserCardData(Success.user_card_data);
			SingletonMonoBehaviour<UserData>.Instance.Useritemdata = Success.user_item_data;
			UpdateHeader();
			// The response's gift list becomes the new open list, which also resets the badge and
			// the bulk button.
			SettingPresentList(Success.gift);

			// Only presents whose id appears in receive_id are listed. For example, if three were
			// sent and two come back in receive_id, two lines are shown.
			var received = receiveList.Where(data => Success.receive_id.Contains(data.id))
				.Select(data => string.Format("{0} ×{1}", ItemType.GetItemName(data.item_type, data.item_id), data.item_num));
			string message = received.Any() ? string.Join("\n", received.ToArray()) + "\nを受け取りました" : string.Empty;
			// A non-empty error_id adds the expiry notice. If nothing was received, the message
			// starts with a newline, which Trim removes below.
			if (Success.error_id.Count != 0)
			{
				message += "\n受け取り期限を過ぎたプレゼントは受け取れませんでした";
			}
			OpenOneBtnPopup("プレゼント受け取り", message.Trim());
		});
	}

	private void UpdateUserCardData(List<UserCardData> someLstUserCardData)
	{
		var userData = SingletonMonoBehaviour<UserData>.Instance;
		// The card list is cleared and rebuilt in full from the server list rather than merged.
		userData.Usercarddata.Clear();
		foreach (var cardData in someLstUserCardData)
		{
			userData.Usercarddata.Add(new CardStatus(cardData.card_id, cardData.card_lv, cardData.index, cardData.premium, cardData.num, cardData.favorite));
		}
		// Marks which rebuilt cards are in the current decks; it has to run after the rebuild
		// because the old CardStatus objects are gone.
		CardStatus.SetIsDeckUse(userData.Usercarddata, userData.Userdeckdata);
	}

	/// <summary>
	/// 購入履歴: 日ごとに一行 (新しい日が上)
	/// </summary>
	private void DisplaySettingPurchaselog()
	{
		Connect<NodeDataPNT1120>(ConnectionCode.pnt1120, null, (Success) =>
		{
			// Sorting newest first before GroupBy keeps the groups in order of first appearance,
			// so days come newest first and purchases within a day are also newest first.
			purchaseDayList = Success.list.OrderByDescending(data => data.purchase_date)
				.GroupBy(data => UnixTime.FromUnixTime(data.purchase_date).Date).Select(day => day.ToList()).ToList();

			DeleteChildObject(purchaselogDisplay.objScrollContent);
			for (int i = 0; i < purchaseDayList.Count; i++)
			{
				var item = Instantiate(purchaselogDisplay.prefabScrollItem, purchaselogDisplay.objScrollContent.transform).GetComponent<MenuPurchaselogTopScrollItemPrefab>();
				// The first entry of a group is its newest purchase, and its Date equals the group
				// key.
				item.dateTime = UnixTime.FromUnixTime(purchaseDayList[i][0].purchase_date).Date;
				// The row stores its index into purchaseDayList, so the detail screen is valid
				// only while that list is unchanged; it is replaced on each purchase-log load.
				item.listNumber = i;
				item.txtDate.SetText(item.dateTime.ToString("yyyy/MM/dd"));
				item.btnSelect.onClick.AddListener(() => DisplaySettingPurchaselogDetail(item));
			}
			// The announcement shows only when there are no purchase days.
			purchaselogDisplay.objAnnounce.SetActive(purchaseDayList.Count == 0);
			ShowDisplay(DisplayType.Purchaselog);
		});
	}

	private void DisplaySettingPurchaselogDetail(MenuPurchaselogTopScrollItemPrefab someItem)
	{
		purchaselogDetailDisplay.objDetailTitle.SetActive(true);
		purchaselogDetailDisplay.txtDetailTitle.SetText(someItem.dateTime.ToString("yyyy/MM/dd"));
		DeleteChildObject(purchaselogDetailDisplay.objScrollContent);
		// Lists the chosen day's purchases from the cached grouping without a new request.
		foreach (var data in purchaseDayList[someItem.listNumber])
		{
			var item = Instantiate(purchaselogDetailDisplay.prefabScrollItem, purchaselogDetailDisplay.objScrollContent.transform).GetComponent<MenuPurchaselogDetailScrollItemPrefab>();
			item.txtName.SetText("有償ジェム ×{0}　無償ジェム ×{1}", data.crystal, data.crystal_free);
			item.txtDate.SetText(UnixTime.FromUnixTime(data.purchase_date).ToString("HH:mm"));
		}
		ShowDisplay(DisplayType.PurchaselogDetail);
	}

	private void DisplaySettingShop()
	{
		if (!shopDisplay.flagInit)
		{
			shopDisplay.flagInit = true;
			// The gem store is always entered through the age check, which sets age before the
			// store opens.
			shopDisplay.btnGotoNormalShop.onClick.AddListener(() => SettingDisplay(DisplayType.ShopAgeConfirm));
			shopDisplay.btnRecoveryAction.onClick.AddListener(() => OpenShopRecoveryPopup());
			shopDisplay.btnGotoSpecialShop.onClick.AddListener(() => SettingDisplay(DisplayType.ShopSpecial));
		}
		ShowDisplay(DisplayType.Shop);
	}

	/// <summary>
	/// ジェムのショップの前に生まれた年と月を聞く
	/// </summary>
	private void DisplaySettingShopAgeConfirm()
	{
		if (!shopAgeConfirmDisplay.flagInit)
		{
			shopAgeConfirmDisplay.flagInit = true;
			shopAgeConfirmDisplay.btnOk.onClick.AddListener(() => ShopAgeConfirmOk());
		}
		// The inputs are cleared on every visit, so the user must enter the birth year and month
		// again.
		shopAgeConfirmDisplay.inputFieldYear.text = string.Empty;
		shopAgeConfirmDisplay.inputFieldMonth.text = string.Empty;
		ShowDisplay(DisplayType.ShopAgeConfirm);
	}

	private void ShopAgeConfirmOk()
	{
		int year, month;
		var now = DateTime.Now;
		// Rejects non-numbers, years below 1900, months outside 1–12, and dates after the current
		// month. The comparison counts months as year*12+month, so the current month itself is
		// allowed.
		if (!int.TryParse(shopAgeConfirmDisplay.inputFieldYear.text, out year) || !int.TryParse(shopAgeConfirmDisplay.inputFieldMonth.text, out month)
			|| year < 1900 || month < 1 || month > 12 || year * 12 + month > now.Year * 12 + now.Month)
		{
			OpenOneBtnPopup("年齢確認", "生まれた年と月を正しく入力してください");
			return;
		}
		// Counts full years and subtracts one when the birth month is later in the year than the
		// current month. For example, born in month 8 with the current month 5, the age is the
		// year difference minus 1. In the birth month itself, nothing is subtracted.
		age = now.Year - year - (now.Month < month ? 1 : 0);
		SettingDisplay(DisplayType.ShopNormal);
	}

	/// <summary>
	/// ジェムのショップ: 商品はサーバー、値段はストアから
	/// </summary>
	private void DisplaySettingShopNormal()
	{
		Connect<NodeDataPNT1110>(ConnectionCode.pnt1110, null, (Success) =>
		{
			// The server list is kept because OnInitialized builds the rows from it, not from the
			// store's products.
			shopDataList = Success.price;
			// After the first successful initialization, the cached controller is reused. The rows
			// are rebuilt directly, and null is passed for extensions because OnInitialized does
			// not use them.
			if (storeController != null)
			{
				OnInitialized(storeController, null);
				return;
			}
			// Every server product id is registered as a consumable before the first store
			// initialization.
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (var data in shopDataList)
			{
				builder.AddProduct(data.product_id, ProductType.Consumable);
			}
			// Initialization is asynchronous; the store later calls OnInitialized or
			// OnInitializeFailed on this object.
			UnityPurchasing.Initialize(this, builder);
		});
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// The controller is cached for later visits and for InitiatePurchase and
		// ConfirmPendingPurchase.
		storeController = controller;
		DeleteChildObject(shopNormalDisplay.objScrollContent);
		foreach (var data in shopDataList)
		{
			var item = Instantiate(shopNormalDisplay.prefabScrollItem, shopNormalDisplay.objScrollContent.transform).GetComponent<MenuShopNormalScrollItemPrefab>();
			// A per-iteration copy is taken for the click lambda.
			var shopData = data;
			item.product = controller.products.WithID(data.product_id);
			item.txtProductName.SetText(data.item_name);
			// The price shown is the store's localized string, not a value from the server.
			item.txtPrice.SetText(item.product.metadata.localizedPriceString);
			item.btnSelect.onClick.AddListener(() => OpenShopBuyPopup(shopData, item.product));
		}
		// The placeholder row is added only when the server sent no products.
		if (shopDataList.Count == 0)
		{
			Instantiate(shopNormalDisplay.prefabScrollItemDummy, shopNormalDisplay.objScrollContent.transform);
		}
		ShowDisplay(DisplayType.ShopNormal);
	}

	/// <summary>
	/// Only a popup is shown. storeController stays null, so the next visit tries to initialize
	/// again.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		OpenOneBtnPopup("ショップ", "ストアに接続できませんでした");
	}

	private void OpenShopBuyPopup(ShopData someShopData, Product someProduct)
	{
		if (!shopBuyPopup.flagInit)
		{
			shopBuyPopup.flagInit = true;
			shopBuyPopup.btnClose.onClick.AddListener(() => shopBuyPopup.gameObject.SetActive(false));
			shopBuyPopup.btnCancel.onClick.AddListener(() => shopBuyPopup.gameObject.SetActive(false));
			shopBuyPopup.btnOk.onClick.AddListener(() =>
			{
				shopBuyPopup.gameObject.SetActive(false);
				// Buys whatever selectProduct holds when OK is pressed, which is the product from
				// the most recent OpenShopBuyPopup.
				storeController.InitiatePurchase(selectProduct);
			});
		}

		selectProduct = someProduct;
		shopBuyPopup.txtTitle.SetText("ジェム購入");
		// The gem count shown is paid plus free, for example 100 + 10 shows 110.
		shopBuyPopup.txtCrystal.SetText(someShopData.num + someShopData.num_free);
		shopBuyPopup.txtMain.SetText("{0}\n{1}\nを購入しますか？{2}", someShopData.item_name, someProduct.metadata.localizedPriceString,
			age < adultAge ? "\n※未成年の方は保護者の同意を得てから購入してください" : string.Empty);
		shopBuyPopup.gameObject.SetActive(true);
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		OpenOneBtnPopup("購入失敗", "購入できませんでした");
	}

	/// <summary>
	/// ストアで支払いが済んだ時: 結果をサーバーに通知してから購入を終える
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		// The store receipt and product id are sent to the server under product_id and receipt.
		var param = new Dictionary<string, object> { { "product_id", e.purchasedProduct.definition.id }, { "receipt", e.purchasedProduct.receipt } };
		Connect<NodeDataPNT1230>(ConnectionCode.pnt1230, param, (Success) =>
		{
			// The transaction is confirmed with the store only after the server responds, and this
			// happens whatever the result value is.
			storeController.ConfirmPendingPurchase(e.purchasedProduct);
			UpdateHeader();
			OpenOneBtnPopup("ジェム購入", Success.result == 0 ? "購入が完了しました" : "購入の処理に失敗しました");
		});
		// Returning Pending makes Unity IAP keep the transaction open until ConfirmPendingPurchase
		// is called in the callback above.
		return PurchaseProcessingResult.Pending;
	}

	/// <summary>
	/// ジェムでLPを全回復する。ジェムが足りない時は知らせるだけ
	/// </summary>
	private void OpenShopRecoveryPopup()
	{
		var nodehead = SingletonMonoBehaviour<UserData>.Instance.Nodehead;
		// Paid and free gems are pooled for the LP recovery cost.
		int crystal = nodehead.crystal + nodehead.crystal_free;
		// With recoveryCrystal = 1, only a total of 0 gems shows the shortage notice, and in that
		// case the popup is never opened.
		if (crystal < recoveryCrystal)
		{
			OpenOneBtnPopup("ジェムが足りません", "回復までしばらく\nお時間がかかります");
			return;
		}

		if (!shopRecoveryPopup.flagInit)
		{
			shopRecoveryPopup.flagInit = true;
			shopRecoveryPopup.btnClose.onClick.AddListener(() => shopRecoveryPopup.gameObject.SetActive(false));
			shopRecoveryPopup.btnCancel.onClick.AddListener(() => shopRecoveryPopup.gameObject.SetActive(false));
			shopRecoveryPopup.btnOk.onClick.AddListener(() => ConnectPNT1220());
		}

		shopRecoveryPopup.txtTitle.SetText("LP回復");
		shopRecoveryPopup.txtMain.SetText("ジェムを{0}つ消費して\nLPを全回復しますか？", recoveryCrystal);
		shopRecoveryPopup.txtGemBefore.SetText(crystal);
		// The preview is computed locally. For example, 5 gems shows 5 → 4, and LP 30/100 shows →
		// 100/100.
		shopRecoveryPopup.txtGemAfter.SetText(crystal - recoveryCrystal);
		shopRecoveryPopup.txtLpBefore.SetText("{0}/{1}", nodehead.action_point, nodehead.action_point_max);
		shopRecoveryPopup.txtLpAfter.SetText("{0}/{1}", nodehead.action_point_max, nodehead.action_point_max);
		shopRecoveryPopup.gameObject.SetActive(true);
	}

	private void ConnectPNT1220()
	{
		// The request carries no parameters; the header is redrawn from the user data after the
		// response.
		Connect<NodeDataPNT1220>(ConnectionCode.pnt1220, null, (Success) =>
		{
			shopRecoveryPopup.gameObject.SetActive(false);
			UpdateHeader();
			OpenOneBtnPopup("LP回復", Success.result == 0 ? "LPが全回復しました" : "LPを回復できませんでした");
		});
	}

	/// <summary>
	/// スペシャルショップ: 棚一つに交換できる品を並べる
	/// </summary>
	private void DisplaySettingShopSpecial()
	{
		Connect<NodeDataSHP1110>(ConnectionCode.shp1110, null, (Success) =>
		{
			DeleteChildObject(shopSpecialDisplay.objStoreShelfContent);
			// Old content is cleared and exactly one shelf is built, with a banner, a message and
			// every exchange item.
			var shelf = Instantiate(shopSpecialDisplay.objPrefabStoreShelf, shopSpecialDisplay.objStoreShelfContent.transform).GetComponent<MenuShopSpecialStoreShelf>();
			// The banner sprite is loaded from the "image" asset bundle by the name the server
			// returns.
			shelf.mImgBanner.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", Success.image);
			shelf.mTxtAdvertisement.SetText(Success.message);

			foreach (var data in Success.item_list)
			{
				var item = Instantiate(shopSpecialDisplay.objPrefabScrollItem, shelf.mScrollItemParent.transform).GetComponent<MenuShopSpecialScrollItemPrefab>();
				item.itemData = data;
				item.txtItemName.SetText("{0} ×{1}", ItemType.GetItemName(data.reward_type, data.reward_id), data.reward_count);
				// A limit of 0 or less shows "-" instead of "num/limit", for example "2/5".
				item.txtItemExchangeCountValue.SetText(data.limit > 0 ? string.Format("{0}/{1}", data.num, data.limit) : "-");
				item.txtItemExchangeResourceName.SetText(ItemType.GetItemName(data.trade_type, data.trade_id));
				item.txtItemExchangeResourceValue.SetText(data.trade_count);
				// 交換上限に達した品は押せない。支払いが足りない品は印をつけ、押すと知らせる
				item.objGrayout.SetActive(data.reward_status == 1);
				item.btnSelect.interactable = data.reward_status != 1;
				// Rows that are already blocked by reward_status 1 never get the alert. Otherwise
				// the alert shows when the held count is below trade_count.
				item.objAlert.SetActive(data.reward_status != 1 && GetHeldCount(data.trade_type) < data.trade_count);
				item.btnSelect.onClick.AddListener(() => OpenShopSpecialExchangePopup(item));
			}
			ShowDisplay(DisplayType.ShopSpecial);
		});
	}

	/// <summary>
	/// node_head にある資源の所持数。アイテムの所持数はサーバーが確かめる
	/// </summary>
	private int GetHeldCount(string someItemType)
	{
		var nodehead = SingletonMonoBehaviour<UserData>.Instance.Nodehead;
		switch (someItemType)
		{
			case ItemType.mGold: return nodehead.gold;
			case ItemType.mCraftPoint: return nodehead.craft_point;
			// Paid and free gems count together as held gems.
			case ItemType.mCrystal: return nodehead.crystal + nodehead.crystal_free;
		}
		// int.MaxValue for any other resource type means the alert never shows for it, and the
		// shortage is left to the server.
		return int.MaxValue;
	}

	private void OpenShopSpecialExchangePopup(MenuShopSpecialScrollItemPrefab someItem)
	{
		var data = someItem.itemData;
		string tradeName = ItemType.GetItemName(data.trade_type, data.trade_id);
		// The shortage check reuses the alert set when the shelf was built, so it reflects held
		// counts as of that load.
		if (someItem.objAlert.activeSelf)
		{
			OpenOneBtnPopup("交換できません", tradeName + "が足りません");
			return;
		}

		// Stored for ConnectSHP1210, which runs later from the two-button popup.
		selectSPShopData = data;
		OpenTwoBtnPopup("交換確認", string.Format("{0} ×{1}\nを\n{2} ×{3}\nと交換しますか？", tradeName, data.trade_count,
			ItemType.GetItemName(data.reward_type, data.reward_id), data.reward_count), () => ConnectSHP1210());
	}

	/// <summary>
	/// 交換してからアイテムと棚を読み直す
	/// </summary>
	private void ConnectSHP1210()
	{
		// Each exchange requests a quantity of 1.
		var param = new Dictionary<string, object> { { "spshop_id", selectSPShopData.spshop_id }, { "num", 1 } };
		Connect<NodeDataSHP1210>(ConnectionCode.shp1210, param, (Success) =>
		{
			// Here, success is result 1. Any other value shows the failure popup and skips every
			// refresh.
			if (Success.result != 1)
			{
				OpenOneBtnPopup("交換できません", "交換できませんでした");
				return;
			}
			UpdateHeader();
			// Card rewards trigger a separate card-data reload, and the item callback below does
			// not wait for it.
			if (selectSPShopData.reward_type == ItemType.mCard)
			{
				Connect<NodeDataCRD1210>(ConnectionCode.crd1210, null, (cards) => UpdateUserCardData(cards.user_card_data));
			}
			// Items are reloaded and the shelf is rebuilt, so counts, limits and alerts reflect
			// the exchange.
			Connect<NodeDataITM1210>(ConnectionCode.itm1210, null, (items) =>
			{
				SingletonMonoBehaviour<UserData>.Instance.Useritemdata = items.user_item_data;
				DisplaySettingShopSpecial();
				OpenOneBtnPopup("交換完了", "交換しました");
			});
		});
	}

	/// <summary>
	/// 設定: プレイヤー名、引き継ぎ、音量 (bgmVol/seVol/voiceVol)、お知らせ (ActionNotice/OfficialNotice)
	/// </summary>
	private void DisplaySettingConfig()
	{
		var soundManager = SingletonMonoBehaviour<SoundManager>.Instance;
		configDisplay.txtPlayerName.SetText(SingletonMonoBehaviour<UserData>.Instance.UserName);
		if (!configDisplay.flagInit)
		{
			configDisplay.flagInit = true;
			// The sliders are set before their listeners are added, so these first assignments do
			// not write back to the saved preferences.
			configDisplay.sliderForBGM.value = soundManager.soundVolume.BGM;
			configDisplay.sliderForSE.value = soundManager.soundVolume.SE;
			configDisplay.sliderForVOICE.value = soundManager.soundVolume.VOICE;

			configDisplay.btnPlayerNameChange.onClick.AddListener(() => OpenPLNameChangePopup());
			configDisplay.btnInheriting.onClick.AddListener(() => OpenInheritingConfirmPopup());
			configDisplay.sliderForBGM.onValueChanged.AddListener((value) =>
			{
				soundManager.soundVolume.BGM = value;
				EncryptedPlayerPrefs.SetFloat("bgmVol", value);
				// Only the BGM change is applied immediately; SE and voice only store the new
				// volume.
				soundManager.BgmVolumSet();
			});
			configDisplay.sliderForSE.onValueChanged.AddListener((value) =>
			{
				soundManager.soundVolume.SE = value;
				EncryptedPlayerPrefs.SetFloat("seVol", value);
			});
			configDisplay.sliderForVOICE.onValueChanged.AddListener((value) =>
			{
				soundManager.soundVolume.VOICE = value;
				EncryptedPlayerPrefs.SetFloat("voiceVol", value);
			});
			configDisplay.btnLPON.onClick.AddListener(() => SettingNotice("ActionNotice", 1));
			configDisplay.btnLPOFF.onClick.AddListener(() => SettingNotice("ActionNotice", 0));
			configDisplay.btnOfficialON.onClick.AddListener(() => SettingNotice("OfficialNotice", 1));
			configDisplay.btnOfficialOFF.onClick.AddListener(() => SettingNotice("OfficialNotice", 0));
		}
		// Runs on every visit to reflect the saved notification settings.
		SettingNoticeButton();
		ShowDisplay(DisplayType.Config);
	}

	private void SettingNotice(string someKey, int someValue)
	{
		// The value is saved first, then the buttons are refreshed from the saved value.
		EncryptedPlayerPrefs.SetInt(someKey, someValue);
		SettingNoticeButton();
	}

	/// <summary>
	/// 今の設定のボタンは押せない
	/// </summary>
	private void SettingNoticeButton()
	{
		// An unset key defaults to 1, so notifications count as on until the user turns them off.
		bool actionNotice = EncryptedPlayerPrefs.GetInt("ActionNotice", 1) == 1;
		bool officialNotice = EncryptedPlayerPrefs.GetInt("OfficialNotice", 1) == 1;
		configDisplay.btnLPON.interactable = !actionNotice;
		configDisplay.btnLPOFF.interactable = actionNotice;
		configDisplay.btnOfficialON.interactable = !officialNotice;
		configDisplay.btnOfficialOFF.interactable = officialNotice;
	}

	private void OpenPLNameChangePopup()
	{
		if (!plNameChangePopup.flagInit)
		{
			plNameChangePopup.flagInit = true;
			plNameChangePopup.btnClose.onClick.AddListener(() => plNameChangePopup.gameObject.SetActive(false));
			plNameChangePopup.btnOk.onClick.AddListener(() => PLNameChangeOk());
		}
		plNameChangePopup.nameInputField.text = string.Empty;
		plNameChangePopup.txtTitle.SetText("プレイヤー名変更");
		plNameChangePopup.txtMain.SetText("新しいプレイヤー名を入力してください");
		plNameChangePopup.gameObject.SetActive(true);
	}

	/// <summary>
	/// 空の名前は送らない。名前の中身はサーバーが確かめる
	/// </summary>
	private void PLNameChangeOk()
	{
		// The name is checked after StripSurrogate; a name that becomes empty is rejected before
		// any request.
		string name = plNameChangePopup.nameInputField.text.StripSurrogate();
		if (name == string.Empty)
		{
			OpenOneBtnPopup("プレイヤー名未入力", "プレイヤー名を入力してください");
			return;
		}

		Connect<NodeData>(ConnectionCode.usr1250, new Dictionary<string, object> { { "name", name } }, (Success) =>
		{
			// Success is result 1. On failure the popup stays open so the name can be edited.
			if (Success.result != 1)
			{
				OpenOneBtnPopup("プレイヤー名変更", "プレイヤー名を変更できませんでした\n入力されたプレイヤー名に\n不適切な文字列が含まれている可能性があります");
				return;
			}
			plNameChangePopup.gameObject.SetActive(false);
			// The cached name is updated locally only after the server accepts it.
			SingletonMonoBehaviour<UserData>.Instance.UserName = name;
			configDisplay.txtPlayerName.SetText(name);
			UpdateHeader();
			OpenOneBtnPopup("プレイヤー名変更", "プレイヤー名を変更しました");
		});
	}

	private void OpenInheritingConfirmPopup()
	{
		if (!inheritingConfirmPopup.flagInit)
		{
			inheritingConfirmPopup.flagInit = true;
			inheritingConfirmPopup.btnClose.onClick.AddListener(() => inheritingConfirmPopup.gameObject.SetActive(false));
			inheritingConfirmPopup.btnOk.onClick.AddListener(() => InheritingConfirmOk());
		}
		inheritingConfirmPopup.passwordInputField.text = string.Empty;
		inheritingConfirmPopup.txtTitle.SetText("引き継ぎ設定");
		inheritingConfirmPopup.txtMain.SetText("引き継ぎに使うパスワードを入力して\n引き継ぎコードを発行します");
		inheritingConfirmPopup.gameObject.SetActive(true);
	}

	/// <summary>
	/// パスワードを添えて引き継ぎコードを発行し、完了ポップアップに出す
	/// </summary>
	private void InheritingConfirmOk()
	{
		string password = inheritingConfirmPopup.passwordInputField.text;
		// Only an empty password is rejected locally.
		if (password == string.Empty)
		{
			OpenOneBtnPopup("パスワード未入力", "パスワードを入力してください");
			return;
		}

		Connect<NodeDataUSR1230>(ConnectionCode.usr1230, new Dictionary<string, object> { { "password", password } }, (Success) =>
		{
			inheritingConfirmPopup.gameObject.SetActive(false);
			if (!inheritingCompletePopup.flagInit)
			{
				inheritingCompletePopup.flagInit = true;
				inheritingCompletePopup.btnClose.onClick.AddListener(() => inheritingCompletePopup.gameObject.SetActive(false));
				inheritingCompletePopup.btnOk.onClick.AddListener(() => inheritingCompletePopup.gameObject.SetActive(false));
			}
			inheritingCompletePopup.txtTitle.SetText("引き継ぎコード発行");
			// The continue_code returned by the server is shown as the main text of the completion
			// popup.
			inheritingCompletePopup.txtMain.SetText(Success.continue_code);
			inheritingCompletePopup.txtAnnounce.SetText("引き継ぎの際は、このコードと\n設定したパスワードを入力してください\n※コードは一度だけ使えます");
			inheritingCompletePopup.gameObject.SetActive(true);
		});
	}

	private void OpenWebview(string someTitle, string someUrl)
	{
		// The webview's close callback closes the view first and then releases the modal.
		var modal = ModalWindow.ModalObject(prefabWebview, "Modal BG", "Modal Main");
		modal.GetComponent<WebviewModal>().Init(someTitle, someUrl, () =>
		{
			modal.GetComponent<WebviewModal>().Close();
			ModalWindow.SetClose(modal);
		}, 578, 720, 0, -50);
	}

	private void OpenOneBtnPopup(string someTitle, string someMain)
	{
		if (!oneBtnPopup.flagInit)
		{
			oneBtnPopup.flagInit = true;
			oneBtnPopup.btnClose.onClick.AddListener(() => oneBtnPopup.gameObject.SetActive(false));
			oneBtnPopup.btnOk.onClick.AddListener(() => oneBtnPopup.gameObject.SetActive(false));
		}
		oneBtnPopup.txtTitle.SetText(someTitle);
		oneBtnPopup.txtMain.SetText(someMain);
		// Moving the popup to the last sibling draws it above the other popups under the same
		// parent, because it can open while another popup is still shown.
		oneBtnPopup.transform.SetAsLastSibling();
		oneBtnPopup.gameObject.SetActive(true);
	}

	private void OpenTwoBtnPopup(string someTitle, string someMain, Action someOkAction)
	{
		if (!twoBtnPopup.flagInit)
		{
			twoBtnPopup.flagInit = true;
			twoBtnPopup.btnClose.onClick.AddListener(() => twoBtnPopup.gameObject.SetActive(false));
			twoBtnPopup.btnCancel.onClick.AddListener(() => twoBtnPopup.gameObject.SetActive(false));
			twoBtnPopup.btnOk.onClick.AddListener(() =>
			{
				twoBtnPopup.gameObject.SetActive(false);
				// Reads the field at click time, so it runs the action from the most recent
				// OpenTwoBtnPopup.
				twoBtnOkAction();
			});
		}
		twoBtnOkAction = someOkAction;
		twoBtnPopup.txtTitle.SetText(someTitle);
		twoBtnPopup.txtMain.SetText(someMain);
		twoBtnPopup.gameObject.SetActive(true);
	}

	private void UpdateHeader()
	{
		headerObject.GetComponent<Header>().Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
	}

	private void DeleteChildObject(GameObject someParentObject)
	{
		foreach (Transform child in someParentObject.transform)
		{
			// Destroy is deferred until the end of the frame, so the old children still exist
			// alongside the newly instantiated rows during the current frame.
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// node_param に code と someParam を入れて送る
	/// </summary>
	private void Connect<T>(ConnectionCode someConnectionCode, Dictionary<string, object> someParam, Action<T> someSuccessAction)
	{
		// Adds "code" into the caller's dictionary itself, so a dictionary passed here comes back
		// modified.
		var param = someParam ?? new Dictionary<string, object>();
		param["code"] = someConnectionCode.ToString();
		// The server receives the parameters, code included, nested under a single node_param key.
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<T>(someConnectionCode, new Dictionary<string, object> { { "node_param", param } }, someSuccessAction, true);
	}
}
