// The deck list on the main page, the deck edit and the card management scenes as their prefabs hold them: the slots, switches and lists the inspector fills, and the card modals.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class DeckScenes
{
	/// <summary>The main page's deck list: DeckUnitController2 with its modals, and the job scroll that makes the four JobNodes ("0" to "3").</summary>
	public static void DeckList(GameObject mainPage)
	{
		var unit = Prefab.Child(mainPage, "DeckUnitController2", typeof(DeckUnitController2)).GetComponent<DeckUnitController2>();
		unit.Jobnode = new JobNode[4];
		var menu = Modal("DeckMenuModal", typeof(DeckMenuModal));
		menu.GetComponent<DeckMenuModal>().Set("buttonObjectList", Enumerable.Range(1, 5).Select(i => Labelled(menu, "MenuButton" + i)).ToList());
		var copy = Modal("CopyOriginPopup", typeof(CopyOriginPopup), null, "OnClickCloseButton");
		copy.GetComponent<CopyOriginPopup>().Decknamepanel = Enumerable.Range(0, 2).Select(i => Panel<DeckNamePanelCopyOR>(copy, "CopyPanel" + i, "OnClickThisPanel").Set("Deckunitcontroller2", null).Set("Copyoriginpopup", null)).ToArray();
		var delete = Modal("DeckDeleteCheckPopup", typeof(DeckDeleteCheckPopup), "OnClickYESButton", "OnClickNoButton");
		delete.GetComponent<DeckDeleteCheckPopup>().Set("Deckunitcontroller2", null);
		var confirmation = Modal("DeckConfirmation", typeof(DeckConfirmation), null, "OnClickCloseButton");
		var setCards = Enumerable.Range(0, 10).Select(i => Panel<DeckSetCard>(confirmation, "DeckSetCard" + i, "OnClickButton")).ToArray();
		foreach (var setCard in setCards) CardModals(setCard, "cardDetilModalPrefab", "cardSellModalPrefab", "cardVarietyModalPrefab");
		confirmation.GetComponent<DeckConfirmation>().Set("Decksetcard", setCards).Set("cardImagePrefab", CardImage().GetComponent<CardImageUI>());
		unit.Set("deckMenuModalPrefab", menu).Set("copyModalPrefab", copy).Set("deleteModalPrefab", delete).Set("confirmationModalPrefab", confirmation)
			.Set("recipeModalPrefab", Modal("RecipeInputPopup", typeof(RecipeInputPopup), "OnClickOKButton", "OnClickCloseButton"))
			.Set("createModalPrefab", Modal("RecipeCreatePopup", typeof(RecipeCreatePopup), "OnClickCloseButton"))
			.Set("renameModalPrefab", Modal("RenamePopup", typeof(RenamePopup), "OnClickOKButton", "OnClickNoButton"));

		var node = Prefab.Create("JobNode", typeof(JobNode));
		var job = node.GetComponent<JobNode>().Set("Deckunitcontroller2", null);
		job.Deckpanel = Enumerable.Range(0, 3).Select(i => Panel<DeckPanel>(node, "DeckPanel" + i, "OnClickThisButton").Set("Deckunitcontroller2", null).Set("Jobnode", null)).ToArray();
		for (int i = 0; i < 3; i++) job.Deckpanel[i].ThisIndex = i;
		job.DeckName = job.Deckpanel.Select(p => p.DeckName).ToArray();
		job.LeaderGraphic = job.Deckpanel.Select(p => p.LeaderImage).ToArray();
		job.LeaderShadow = job.Deckpanel.Select(p => Prefab.Child(p.gameObject, "LeaderShadow", typeof(Image)).GetComponent<Image>()).ToArray();
		job.DeckID = new int[3];
		var scroll = Prefab.Child(mainPage, "JobScroll", typeof(FixedScrollRect)).GetComponent<FixedScrollRect>();
		scroll.Set("content", (RectTransform)Prefab.Child(scroll.gameObject, "Content").transform).Set("itemPrefab", node);
		var arrows = Prefab.Child(mainPage, "JobScrollButtons", typeof(JobScrollButtons)).GetComponent<JobScrollButtons>();
		arrows.Set("m_scrollRect", scroll).Set("m_arrowTexturesLeft", Sprites("left", 4)).Set("m_arrowTexturesRight", Sprites("right", 4))
			.Set("m_leftButton", BootScene.Button(arrows.gameObject, "LeftArrow", arrows, "OnPressedLeft").GetComponent<Image>())
			.Set("m_rightButton", BootScene.Button(arrows.gameObject, "RightArrow", arrows, "OnPressedRight").GetComponent<Image>());
	}

	/// <summary>The deck edit scene: ten deck slots, ten card list slots laid out apart, and the job and mode switches.</summary>
	public static GameObject DeckEdit()
	{
		var scene = BootScene.Scene("DeckEdit", typeof(DeckEditMain));
		var main = scene.GetComponent<DeckEditMain>();
		main.Set("cardImageUIPrefab", CardImage()).Set("deckBaseObject", Slots(scene, "DeckArea", "Deck", -300f))
			.Set("scrollBaseObject", Slots(scene, "CardList", "Card", 200f))
			.Set("jobSwitchButton", Switch(scene, "JobSwitch", "JobAll", "JobOwn", "JobCommon"))
			.Set("modeSwitchButton", Switch(scene, "ModeSwitch", "ModeDeck", "ModeCraft"))
			.Set("sortModalPrefab", Modal("SortModal", typeof(SortModal)));
		CardModals(main, "cardDetilModalPrefab", "cardSellModalPrefab", "cardVarietyModalPrefab");
		return scene;
	}

	/// <summary>The card management scene: its display, the six popups in PopupType order, the view type buttons and the level and gauge sprites.</summary>
	public static GameObject CardManagement()
	{
		var scene = BootScene.Scene("CardManagement", typeof(CardCollectionSceneManager));
		var manager = scene.GetComponent<CardCollectionSceneManager>();
		var popups = new List<GameObject>
		{
			Modal("SortModal", typeof(SortModal)), CardDetail(), CardVariety(), CardSell(),
			Modal("BulkSellConfirmPopup", typeof(CardCollectionBulkSellConfirmPopup)), Modal("SellCompletePopup", typeof(CardCollectionSellCompletePopup)),
		};
		manager.Set("displayObjectList", new List<GameObject> { Prefab.Child(scene, "CommonDisplay") })
			.Set("popupObjectList", popups)
			.Set("headerObject", Prefab.Child(scene, "Header", typeof(Header)))
			.Set("btnViewTypeChange", new[] { "ViewAll", "ViewFighter", "ViewNinja", "ViewElf", "ViewPriest", "ViewCommon" }.Select(n => Prefab.Child(scene, n, typeof(Image), typeof(Button)).GetComponent<Button>()).ToList())
			.Set("prefabCard", Prefab.Create("CollectionCard", typeof(CardCollectionCard)).GetComponent<CardCollectionCard>().Set("cardImageUI", null).gameObject)
			.Set("prefabCardView", Prefab.Create("CollectionPage", typeof(CardCollectionCardParent)))
			.Set("cardImageUi", CardImage())
			.Set("levelSprite", Sprites("lv", 3)).Set("gaugeSprite", Sprites("gauge", 3))
			.Set("paramFlickMargin", 100).Set("paramDragSensitivity", 1f).Set("paramFlickAnimationTime", 0.2f);
		return scene;
	}

	/// <summary>The profile modal (the arena's replay list opens it): ten main deck slots with their buttons, and the grade emblems.</summary>
	public static GameObject Profile()
	{
		var modal = Modal("ProfileModal", typeof(ProfileModal));
		var slots = Enumerable.Range(0, 10).Select(i => Prefab.Child(modal, "MainDeckCard" + i, typeof(Image), typeof(Button))).ToList();
		modal.GetComponent<ProfileModal>().Set("cardImageUi", CardImage()).Set("cardDetailModal", CardDetail()).Set("gradeImageList", Sprites("grade", 11))
			.Set("btnMainDeckCardList", slots.Select(s => s.GetComponent<Button>()).ToList()).Set("objMainDeckCardParentList", slots);
		return modal;
	}

	/// <summary>The card detail, sell and level-up/craft modals on a component that opens them.</summary>
	static void CardModals(Component owner, string detail, string sell, string variety)
	{
		owner.Set(detail, CardDetail()).Set(sell, CardSell()).Set(variety, CardVariety());
	}

	static GameObject CardDetail()
	{
		var modal = Modal("CardDetailModal", typeof(CardDetailModal));
		modal.GetComponent<CardDetailModal>().Set("cardImageUi", CardImage()).Set("gaugeSpriteList", Sprites("gauge", 3)).Set("levelSpriteList", Sprites("lv", 3));
		return modal;
	}

	static GameObject CardSell()
	{
		var modal = Modal("CardSellModal", typeof(CardSellModal));
		modal.GetComponent<CardSellModal>().Set("cardImageUi", CardImage()).Set("cardSellResultModal", Modal("CardSellResultModal", typeof(CardSellResultModal)));
		return modal;
	}

	static GameObject CardVariety()
	{
		var modal = Modal("CardVarietyModal", typeof(CardVarietyModal));
		modal.GetComponent<CardVarietyModal>().Set("cardImageUi", CardImage()).Set("gaugeSpriteList", Sprites("gauge", 3)).Set("effectController", null);
		return modal;
	}

	static GameObject CardImage()
	{
		return Prefab.Create("CardImageUI", typeof(CardImageUI));
	}

	/// <summary>A modal prefab; with a method, an OK button wired to it; with a close method, a close button wired to that.</summary>
	static GameObject Modal(string name, Type script, string okMethod = null, string closeMethod = null)
	{
		var modal = BootScene.Modal(name, script);
		if (okMethod != null) BootScene.Button(modal, "OkButton", modal.GetComponent(script), okMethod);
		if (closeMethod != null) BootScene.Button(modal, "CloseButton", modal.GetComponent(script), closeMethod);
		return modal;
	}

	/// <summary>A clickable child carrying T, its button wired to T's method.</summary>
	static T Panel<T>(GameObject parent, string name, string method) where T : Component
	{
		var panel = Prefab.Child(parent, name, typeof(Image), typeof(Button), typeof(T));
		panel.GetComponent<Button>().onClick.AddPersistentListener(panel.GetComponent<T>(), method);
		return panel.GetComponent<T>();
	}

	/// <summary>A button with its label as first child.</summary>
	static GameObject Labelled(GameObject parent, string name)
	{
		var button = Prefab.Child(parent, name, typeof(Image), typeof(Button));
		Prefab.Child(button, "Text", typeof(Text));
		return button;
	}

	/// <summary>A drag area of ten slots side by side (each with its number label), wide enough to hold them.</summary>
	static GameObject Slots(GameObject scene, string name, string slot, float y)
	{
		var area = Prefab.Child(scene, name, typeof(Image), typeof(DragArea));
		area.transform.localPosition = new Vector3(0f, y, 0f);
		((RectTransform)area.transform).sizeDelta = new Vector2(1100f, 120f);
		for (int i = 0; i < 10; i++) Prefab.Child(area, slot + i, typeof(Image), typeof(Text)).transform.localPosition = new Vector3(-495f + i * 110f, 0f, 0f);
		return area;
	}

	static SwithButton Switch(GameObject scene, string name, params string[] buttons)
	{
		var root = Prefab.Child(scene, name, typeof(SwithButton));
		foreach (var button in buttons) Labelled(root, button);
		return root.GetComponent<SwithButton>();
	}

	static List<Sprite> Sprites(string name, int count)
	{
		return Enumerable.Range(1, count).Select(i => { var s = Sprite.Create(null, new Rect(), Vector2.zero); s.name = name + i; return s; }).ToList();
	}
}
