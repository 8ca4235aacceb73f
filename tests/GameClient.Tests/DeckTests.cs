using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;
using static DeckTests;

/// <summary>The deck list on the main page, the deck edit scene and card management, played from the main page.</summary>
public class DeckTests
{
	internal static GameServer.Player Server() { return GameServer.Player.All.Single(p => p.guid == UserData.Instance.UserID); }

	/// <summary>A click once the request indicator (which stops the EventSystem) is gone.</summary>
	internal static void Tap(string name)
	{
		Assert.True(Engine.RunUntil(() => EventSystem.current.enabled && Game.Find(name) != null), "no " + name + " to click");
		Game.Click(name);
	}

	internal static string Shown(string name)
	{
		Assert.True(Game.WaitFor(name), "no " + name);
		return Game.Text(name);
	}

	static int CardIn(string slot) { return Game.Find(slot + "/CardImageUI(Clone)").GetComponent<CardImageUI>().cardStatus.cardId; }

	static void Drag(string from, string to)
	{
		Assert.StartsWith("dragged", HostConsole.Execute("drag " + from + " " + to));
		Engine.RunFrames(20);
	}

	/// <summary>From a job's deck slot, one of the menu's five buttons.</summary>
	static void Menu(string slot, int button)
	{
		Tap(slot);
		Tap("MenuButton" + button);
	}

	static void ToMainPage()
	{
		Assert.True(Game.WaitFor("0/DeckPanel0"), "the main page did not come back");
		Engine.RunFrames(5);
	}

	/// <summary>Waits until the deck edit scene has filled its card list.</summary>
	static void EditOpen()
	{
		Assert.True(Game.WaitFor("Card9/CardImageUI(Clone)"), "the deck edit scene did not open");
		Engine.RunFrames(5);
	}

	internal static void NewPlayer()
	{
		Game.NewPlayerToMainPage();
		ToMainPage();
	}

	/// <summary>The fighter's starter deck taken into the first slot (full, so saved without asking).</summary>
	static void StarterDeck()
	{
		Menu("0/DeckPanel0", 5);
		EditOpen();
		Tap("okButton");
		ToMainPage();
	}

	[Fact]
	public void NewDeckGetsCardsAddedAndRemovedAndIsSavedPartFilledAfterAskingButNotEmpty()
	{
		NewPlayer();
		Menu("0/DeckPanel0", 1);
		EditOpen();
		Assert.False(Game.Find("okButton").GetComponent<Button>().interactable);
		Tap("backButton");
		ToMainPage();
		Assert.Equal(4, Server().user_deck_data.Count);

		Menu("0/DeckPanel0", 1);
		EditOpen();
		Drag("Card0", "Deck0");
		Drag("Card1", "Deck1");
		Drag("Card2", "Deck2");
		Drag("Deck1", "Card5");
		Tap("okButton");
		Assert.Contains("途中で保存しますか", Game.Text("Message"));
		Tap("Right");
		ToMainPage();
		Assert.StartsWith("新規デッキ\n<color=#ff0000ff>(未完成)", Game.Text("0/DeckPanel0/DeckName"));
		Assert.Equal(2, Server().Deck(201)["card_map"].AsArray().Count(i => (int)i > 0));
	}

	[Fact]
	public void StarterAndAutomaticDecksStartFromTheJobsStarterDeckTheCardListIsSortedAndAFullDeckIsCopied()
	{
		NewPlayer();
		StarterDeck();
		Assert.Equal("ファイターデッキ", Game.Text("0/DeckPanel0/DeckName"));
		// a saved deck left unchanged goes back without asking
		Menu("0/DeckPanel0", 1);
		EditOpen();
		Tap("backButton");
		ToMainPage();
		// the copy is sent under its own code
		var logged = new System.Collections.Generic.List<string>();
		Debug.logged += logged.Add;
		Menu("0/DeckPanel1", 2);
		Tap("CopyPanel0");
		Tap("Right");
		Assert.True(Engine.RunUntil(() => Game.Text("0/DeckPanel1/DeckName") == "ファイターデッキ", 300));
		Debug.logged -= logged.Add;
		Assert.Contains(logged, line => line.Contains("dec1220 : Success"));
		Assert.Equal(new[] { 1, 2, 3, 4, 201, 202 }, Server().user_deck_data.Select(d => (int)d["deck_id"]).OrderBy(i => i));

		// an automatic deck opens with the starter's ten cards; leaving unsaved asks, and "no" saves nothing
		Menu("0/DeckPanel2", 3);
		EditOpen();
		Assert.NotNull(Game.Find("Deck9/CardImageUI(Clone)"));
		// the sort modal puts the list in ascending rarity; reset, as the settings stay for the session
		Tap("sortButton");
		Tap("btnOrderAscend");
		Tap("btnDecision");
		Assert.Equal(1, CardIn("Card0"));
		Tap("sortButton");
		Tap("btnReset");
		Tap("btnDecision");
		Tap("backButton");
		Assert.Contains("変更されています", Game.Text("Message"));
		Tap("Left");
		ToMainPage();
		Assert.Equal(6, Server().user_deck_data.Count);

		// the ninja's starter deck holds ninja cards
		Menu("1/DeckPanel0", 5);
		Assert.True(Game.WaitFor("Deck6/CardImageUI(Clone)"), "the ninja's starter deck is empty");
		Assert.Equal(11, CardIn("Deck0"));
	}

	[Fact]
	public void AJobHoldsThreeDecksAndAnUnknownRecipeOrOneBeyondThemIsRefused()
	{
		NewPlayer();
		StarterDeck();
		Menu("0/DeckPanel0", 2);
		string code = Shown("RecipeCreatePopup(Clone)/RecipeID");
		Tap("RecipeCreatePopup(Clone)/OkButton");
		Tap("DeckMenuModal(Clone)/closeButton");
		foreach (var slot in new[] { "0/DeckPanel1", "0/DeckPanel2" })
		{
			Menu(slot, 2);
			Tap("CopyPanel0");
			Tap("Right");
			Assert.True(Engine.RunUntil(() => Game.Text(slot + "/DeckName") == "ファイターデッキ", 300));
		}
		Assert.DoesNotContain("新規作成", Enumerable.Range(0, 3).Select(i => Game.Text("0/DeckPanel" + i + "/DeckName")));
		Menu("1/DeckPanel0", 4);
		Game.Type("RecipeIDInput", "NOSUCHCODE");
		Tap("RecipeInputPopup(Clone)/OkButton");
		Assert.True(Engine.RunUntil(() => Game.Text("Message")?.Contains("存在しないレシピ") == true, 300));
		Tap("Right");
		Menu("1/DeckPanel0", 4);
		Game.Type("RecipeIDInput", code);
		Tap("RecipeInputPopup(Clone)/OkButton");
		Assert.True(Engine.RunUntil(() => Game.Text("Message") == "ファイターデッキは\nこれ以上作成できません", 300));
		Assert.Equal(7, Server().user_deck_data.Count);
	}

	[Fact]
	public void RecipeIsPublishedAndImportedIntoANewDeck()
	{
		NewPlayer();
		StarterDeck();
		Menu("0/DeckPanel0", 2);
		string code = Shown("RecipeCreatePopup(Clone)/RecipeID");
		Tap("RecipeCreatePopup(Clone)/OkButton");
		Tap("DeckMenuModal(Clone)/closeButton");
		Menu("1/DeckPanel0", 4);
		Game.Type("RecipeIDInput", code);
		Tap("RecipeInputPopup(Clone)/OkButton");
		Assert.True(Engine.RunUntil(() => Game.Text("0/DeckPanel1/DeckName") == "インポートデッキ", 300));
		Assert.Equal(Server().Deck(201)["card_map"].ToJsonString(), Server().Deck(202)["card_map"].ToJsonString());
	}

	[Fact]
	public void TheActiveDeckIsChosenInTheQuestsDeckChoice()
	{
		NewPlayer();
		StarterDeck();
		Assert.True(Engine.RunUntil(() => !SceneController.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop));
		UserData.Instance.ClearQuestID = Server().clear_quest_id = 3;
		Tap("btnQuest");
		Tap("leftBtn");
		Tap("MapIcon2/iconBtn");
		Tap("Episode2");
		// the open list puts the newest fighter deck first
		Tap("btnModeChange");
		Tap("DeckRow0/btnSelect");
		Assert.True(Engine.RunUntil(() => UserData.Instance.NowSelectDeckID == 201));
		Assert.Equal(201, Server().deck_display);
	}

	[Fact]
	public void DeckIsViewedRenamedAndDeletedAndEachPopupIsCancelled()
	{
		NewPlayer();
		StarterDeck();
		Menu("0/DeckPanel0", 3);
		Assert.Equal("2.7", Game.Text("CostAverageVelue"));
		Assert.NotNull(Game.Find("DeckSetCard9/CardImageUI(Clone)"));
		Tap("DeckSetCard0");
		Assert.Equal("見習い剣士", Game.Text("txtCardName"));
		Tap("btnModalClose");
		Cancel("DeckConfirmation");
		// rename, delete, recipe input and copy close without sending anything
		foreach (var (slot, button, popup) in new[] { ("0/DeckPanel0", 4, "RenamePopup"), ("0/DeckPanel0", 5, "DeckDeleteCheckPopup"), ("0/DeckPanel1", 4, "RecipeInputPopup"), ("0/DeckPanel1", 2, "CopyOriginPopup") })
		{
			Menu(slot, button);
			Cancel(popup);
		}
		Assert.Equal("ファイターデッキ", Game.Text("0/DeckPanel0/DeckName"));
		Assert.Equal(5, Server().user_deck_data.Count);

		Menu("0/DeckPanel0", 4);
		Game.Type("DeckNameInput", "強いデッキ");
		Tap("RenamePopup(Clone)/OkButton");
		Assert.True(Engine.RunUntil(() => Game.Text("0/DeckPanel0/DeckName") == "強いデッキ", 300));

		Menu("0/DeckPanel0", 5);
		Assert.Equal("強いデッキ", Game.Text("DeckDeleteCheckPopup(Clone)/DeckName"));
		Tap("DeckDeleteCheckPopup(Clone)/OkButton");
		Assert.True(Engine.RunUntil(() => Game.Text("0/DeckPanel0/DeckName") == "新規作成", 300));
		Assert.Equal(4, Server().user_deck_data.Count);
	}

	/// <summary>Closes the popup, then the deck menu under it.</summary>
	static void Cancel(string popup)
	{
		foreach (var button in new[] { popup + "(Clone)/CloseButton", "DeckMenuModal(Clone)/closeButton" })
		{
			Tap(button);
			Assert.True(Engine.RunUntil(() => Game.Find(button) == null), button + " stayed open");
		}
	}
}

/// <summary>Card management from the footer, and a player's profile.</summary>
public class CardCollectionTests
{
	static int Num(int index, string field = "num") { return (int)Server().CardAt(index)[field]; }

	static CardCollectionCard[] Cards() { return Game.Find("objCardViewParent").GetComponentsInChildren<CardCollectionCard>(); }

	static void ToCollection()
	{
		NewPlayer();
		Assert.True(Engine.RunUntil(() => !SceneController.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop));
		Tap("btnSynthesis");
		Assert.True(Game.WaitFor("CollectionCard(Clone)"));
		Tap("ViewFighter");
	}

	/// <summary>A finger on the card of that id on the page; the detail opens.</summary>
	static void OpenCard(int cardId)
	{
		Assert.True(Engine.RunUntil(() => EventSystem.current.enabled));
		EventSystem.Click(Cards().First(c => c.cardStatus.cardId == cardId).gameObject);
		Assert.True(Game.WaitFor("CardDetailModal(Clone)"));
		Engine.RunUntil(() => EventSystem.current.enabled);
	}

	/// <summary>The detail's sell and craft buttons are off (as CardDetailModal sets them); their listener opens the popup.</summary>
	static void PressOff(string button) { Game.Find(button).GetComponent<Button>().onClick.Invoke(); }

	[Fact]
	public void CollectionIsFilteredAndSortedAndACardIsLockedFavouredAndLevelledUp()
	{
		ToCollection();
		// rarity high to low, then cost low to high; ascending after the sort popup
		Assert.Equal(new[] { 5, 3, 4, 1, 2 }, Cards().Select(c => c.cardStatus.cardId));
		Tap("btnSort");
		Tap("btnOrderAscend");
		Tap("btnDecision");
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Cards().Select(c => c.cardStatus.cardId));
		Tap("btnSort");
		Tap("btnReset");
		Tap("btnDecision");
		// all seventeen cards: a swipe to the left turns to the second page
		Tap("ViewAll");
		HostConsole.Execute("drag CollectionCard(Clone)#1 CollectionPage(Clone)#1");
		Assert.True(Engine.RunUntil(() => Game.Text("txtPageCount") == "2 / 2"));
		Engine.RunFrames(30);
		Tap("ViewFighter");

		OpenCard(1);
		Tap("btnLockTypeChange");
		Assert.True(Engine.RunUntil(() => Num(1, "favorite") == 1 && Game.Find("imgLock") != null));
		Tap("btnFavoriteChange");
		Tap("Right");
		Assert.True(Engine.RunUntil(() => Server().favorite_card == 1));
		Tap("btnOpenLevelupPopup");
		Assert.Equal("4000", Shown("txtResourceValue"));
		Tap("btn3");
		Assert.True(Engine.RunUntil(() => Num(1, "card_lv") == 2));
		Assert.Equal(2, Num(1));
		Assert.Equal(6000, Server().gold);
		Tap("btnEffectSkip");
		Tap("btnEffectSkip");
		Assert.True(Engine.RunUntil(() => Game.Find("CardVarietyModal(Clone)") == null));
	}

	[Fact]
	public void BulkSellSellsTheSurplusOfMaxLevelCardsAndOneSaleTheChosenCountAndACopyIsCrafted()
	{
		ToCollection();
		Tap("btnBulkSell");
		Assert.Equal("2", Shown("txtCountR"));
		Assert.Equal("40", Game.Text("BulkSellConfirmPopup(Clone)/txtGold"));
		Tap("BulkSellConfirmPopup(Clone)/btnOk");
		Assert.Equal("40", Shown("SellCompletePopup(Clone)/txtGetGold"));
		Assert.Equal(10040, Server().gold);
		Assert.Equal(1, Num(17));
		Tap("SellCompletePopup(Clone)/btnOk");

		// card 1 is in the starter deck: one copy must stay, and selling asks first
		OpenCard(1);
		PressOff("btnOpenSellPopup");
		Tap("btnIncrement");
		Tap("btnIncrement");
		Assert.Equal("30", Shown("CardSellModal(Clone)/txtGetGold"));
		Tap("CardSellModal(Clone)/btnOk");
		Assert.Contains("デッキにセットされているカード", Shown("Message"));
		Tap("Right");
		Assert.True(Engine.RunUntil(() => Num(1) == 18));
		Assert.Equal(10070, Server().gold);

		OpenCard(2);
		PressOff("btnOpenCraftPopup");
		Assert.Equal("1", Shown("txtResourceValue"));
		Tap("btn3");
		Assert.True(Engine.RunUntil(() => Num(2) == 2));
		Assert.Equal(299, Server().craft_point);
	}

	[Fact]
	public void APlayersProfileShowsTheMainDeckAndOpensACardsDetail()
	{
		NewPlayer();
		// as the arena's replay list opens it
		ModalWindow.ModalObject(DeckScenes.Profile()).GetComponent<ProfileModal>().Init(UserData.Instance.USER_CODE);
		Assert.True(Engine.RunUntil(() => Game.Text("txtUserName") == "Tester"));
		Assert.NotNull(Game.Find("MainDeckCard9/CardImageUI(Clone)"));
		Tap("MainDeckCard0");
		Assert.Equal("見習い剣士", Shown("txtCardName"));
		Assert.Null(Game.Find("btnOpenSellPopup"));
	}
}
