// The quest and story scene prefabs as the scene files hold them: QuestMainController with its pages (hidden until opened, wired back to it), StoryMain with its text template.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class QuestScene
{
	/// <summary>The "Quest" prefab.</summary>
	public static GameObject Create()
	{
		// The scene is made with CreateAsset and its controller is added afterwards.
		var scene = GameObject.CreateAsset("Quest");
		var quest = scene.AddComponent<QuestMainController>();

		// the header: QuestMainController.Header holds the QuestDecklist that shows the Header
		var header = Prefab.Child(scene, "Header", typeof(QuestDecklist), typeof(Header));
		header.GetComponent<QuestDecklist>().Set("header", header.GetComponent<Header>());
		// The Header class's "header" field is private, so it is set by reflection on the object
		// GetHeader returns. If the field is renamed, GetField returns null and this throws when
		// run, not when compiled.
		typeof(QuestMainController.Header).GetField("header", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(quest.GetHeader, header.GetComponent<QuestDecklist>());

		quest.Maproot.Set("Questmaincontroller", quest);
		// mapParts is private on MapRoot and is read by reflection. It is then wired back to the
		// controller and given the map icon template.
		typeof(MapRoot).GetField("mapParts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(quest.Maproot).As<MapParts>()
			.Set("Questmaincontroller", quest).Set("Mapicon", Prefab.Create("MapIcon", typeof(MapIcon)).transform);

		// Each page name is also the controller field that holds it, so the child name and the
		// field name must match.
		Page(scene, quest, "Storycheck", typeof(StoryCheck));
		Page(scene, quest, "ChallengeSelect", typeof(ChallengeSelect));
		// This page has no script of its own; only the object is held.
		Page(scene, quest, "ChallengeQuestSelect");
		var playStyle = Page(scene, quest, "Playstyleselect", typeof(PlayStyleSelect)).GetComponent<PlayStyleSelect>();
		playStyle.Set("Questmaincontroller", quest).Set("Deckselectmodule", DeckSelect(playStyle.gameObject))
			.Set("OKButton", BootScene.Button(playStyle.gameObject, "OKButton", playStyle, "OnClickSinglePlayButton").GetComponent<Button>())
			.Set("noLpAlertPopUpObj", BootScene.Modal("NoLpAlertPopUp", typeof(NoLpAlertPopUp), "NoLpAlertPopUp", "Bg"))
			.Set("DetailModal", DetailModal());
		// The detail button is not kept in a field; only its click listener is wired.
		BootScene.Button(playStyle.gameObject, "DetailButton", playStyle, "OnClickDetailButton");
		var result = Page(scene, quest, "BattleResult", typeof(BattleResult)).GetComponent<BattleResult>();
		result.Set("rewardConfirmation", RewardConfirmation(result.gameObject));

		var sub = Prefab.Child(scene, "Subepisode", typeof(SubEpisode)).GetComponent<SubEpisode>();
		// Built by hand rather than with Page because the controller's field takes the SubEpisode
		// component, not the GameObject. It still starts hidden like the pages.
		sub.gameObject.SetActive(false);
		sub.Set("Questmaincontroller", quest);
		quest.Set("Subepisode", sub);
		var item = Prefab.Create("SubEpisodeItem", typeof(SubEpisodeButton));
		// The list item template keeps Subepisode null in the prefab.
		item.GetComponent<SubEpisodeButton>().Set("Subepisode", null);
		sub.Set("subEpisodeLstItemBase", item);
		var popup = BootScene.Modal("SubEpisodePopup", typeof(SubEpisodePopup));
		Prefab.Child(popup, "Btn Close", typeof(Image), typeof(Button));
		sub.Set("subEpisodePopUpBase", popup);
		return scene;
	}

	/// <summary>The "StoryPlayBack" (and "StoryTest") prefab: StoryMain lays its lines out beside the hidden text template.</summary>
	public static GameObject Story(string name)
	{
		var scene = GameObject.CreateAsset(name);
		var story = scene.AddComponent<StoryMain>();
		var text = Prefab.Child(Prefab.Child(scene, "TextRoot"), "Text", typeof(Text));
		// The template is hidden so it never shows as a line itself; StoryMain lays out lines from
		// it.
		text.SetActive(false);
		story.Set("textPrefab", text);
		return scene;
	}

	/// <summary>A page of the quest scene: a hidden child held by the controller's field of that name.</summary>
	static GameObject Page(GameObject scene, QuestMainController quest, string field, params Type[] scripts)
	{
		var page = Prefab.Child(scene, field, scripts);
		page.SetActive(false);
		quest.Set(field, page);
		return page;
	}

	/// <summary>DeckSelectModule with its four deck rows.</summary>
	static DeckSelectModule DeckSelect(GameObject parent)
	{
		var module = Prefab.Child(parent, "DeckSelectModule", typeof(DeckSelectModule)).GetComponent<DeckSelectModule>();
		var rows = new List<GameObject>();
		// Exactly four rows, named DeckRow0 to DeckRow3, in that list order.
		for (int i = 0; i < 4; i++) rows.Add(Prefab.Child(module.gameObject, "DeckRow" + i, typeof(DeckSelectModuleItem)));
		return module.Set("deckDataObjectList", rows);
	}

	/// <summary>The quest detail modal: QuestBatlleDetail with three record rows and medals.</summary>
	static GameObject DetailModal()
	{
		var modal = BootScene.Modal("QuestBattleDetail", typeof(QuestBatlleDetail), "QuestBattleDetailBG", "QuestBattleDetailMain");
		Prefab.Child(modal, "CloseButton", typeof(Image), typeof(Button));
		// Record i and Medal i belong to the same row, for i from 0 to 2.
		var records = new Text[3];
		var medals = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			records[i] = Prefab.Child(modal, "Record" + i, typeof(Text)).GetComponent<Text>();
			medals[i] = Prefab.Child(modal, "Medal" + i, typeof(Image)).GetComponent<Image>();
		}
		modal.GetComponent<QuestBatlleDetail>().Set("BattleRecord", records).Set("BattleMedal", medals);
		return modal;
	}

	/// <summary>RewardConfirmation with its five reward slots (icon, count, card).</summary>
	static RewardConfirmation RewardConfirmation(GameObject parent)
	{
		var reward = Prefab.Child(parent, "RewardConfirmation", typeof(RewardConfirmation)).GetComponent<RewardConfirmation>();
		var icons = new List<Image>();
		var numbers = new List<Text>();
		var cards = new List<CardImageUI>();
		for (int i = 0; i < 5; i++)
		{
			icons.Add(Prefab.Child(reward.gameObject, "RewardIcon" + i, typeof(Image)).GetComponent<Image>());
			numbers.Add(Prefab.Child(reward.gameObject, "RewardNum" + i, typeof(Text)).GetComponent<Text>());
			var card = Prefab.Child(reward.gameObject, "RewardCard" + i, typeof(CardImageUI));
			// Each reward card image starts hidden.
			card.SetActive(false);
			cards.Add(card.GetComponent<CardImageUI>());
		}
		return reward.Set("ClearRewardImageIcon", icons).Set("ClearRewardNumberText", numbers).Set("ClearCardImage", cards);
	}

	/// <summary>
	/// A cast helper; it throws InvalidCastException if value is not a T.
	/// </summary>
	static T As<T>(this object value) { return (T)value; }
}
