// The arena scene as its prefab holds it: ArenaSceneManager's ten displays (hidden until shown) and five popups in their list order, the lists' row prefabs, the deck choosers' rows, the header and the grade and item sprites.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ArenaScene
{
	public static GameObject Create()
	{
		var scene = BootScene.Scene("Arcade", typeof(ArenaSceneManager));
		var displays = new[]
		{
			typeof(ArcadeVer2Top), typeof(ArcadeVer2Ranking), typeof(ArcadeVer2Reward), typeof(ArcadeVer2Matching), typeof(ArcadeVer2Opponent),
			typeof(ArcadeVer2Result), typeof(ArcadeVer2ResultReward), typeof(ArcadeVer2RoomSelect), typeof(ArcadeVer2RoomIDInput), typeof(ArcadeVer2Room),
		}.Select(t => Prefab.Child(scene, t.Name, t)).ToList();
		Items(displays[1].GetComponent<ArcadeVer2Ranking>(), typeof(ArcadeVer2RankingScrollItem));
		Items(displays[2].GetComponent<ArcadeVer2Reward>(), typeof(ArcadeVer2RewardScrollItem), typeof(ArcadeVer2RewardScrollItemChild));
		Items(displays[6].GetComponent<ArcadeVer2ResultReward>(), typeof(ArcadeVer2ResultRewardScrollItem), typeof(ArcadeVer2ResultRewardScrollItemChild));
		DeckSelect(displays[0].GetComponent<ArcadeVer2Top>());
		DeckSelect(displays[9].GetComponent<ArcadeVer2Room>());
		displays.ForEach(d => d.SetActive(false));
		var popups = new[]
		{
			typeof(ArcadeVer2CommonUsePopupAtOneButton), typeof(ArcadeVer2CommonUsePopupAtTwoButton), typeof(ArcadeVer2MessagePopup), typeof(ArcadeVer2DeckSelectPopup), typeof(ArcadeVer2ReplaySelectPopup),
		}.Select(t => BootScene.Modal(t.Name, t)).ToList();
		Items(popups[2].GetComponent<ArcadeVer2MessagePopup>(), typeof(ArcadeVer2MessagePopupScrollItem));
		Items(popups[3].GetComponent<ArcadeVer2DeckSelectPopup>(), typeof(ArcadeVer2DeckSelectPopupScrollItem));
		Items(popups[4].GetComponent<ArcadeVer2ReplaySelectPopup>(), typeof(ArcadeVer2ReplaySelectPopupScrollItem));
		scene.GetComponent<ArenaSceneManager>()
			.Set("displayObjectList", displays)
			.Set("popupObjectList", popups)
			.Set("profileModal", BootScene.Modal("ProfileModal", typeof(ProfileModal)))
			.Set("headerObject", Prefab.Child(scene, "Header", typeof(Header)))
			.Set("spriteItem", Sprites("item", 6))
			.Set("spriteGrade", Sprites("grade", 11));
		return scene;
	}

	/// <summary>A display's deck chooser with its four deck rows.</summary>
	static void DeckSelect(Component someDisplay)
	{
		var module = Prefab.Child(someDisplay.gameObject, "DeckSelectModule", typeof(DeckSelectModule));
		module.GetComponent<DeckSelectModule>().Set("deckDataObjectList", Enumerable.Range(0, 4).Select(i => Prefab.Child(module, "DeckRow" + i, typeof(DeckSelectModuleItem))).ToList());
		someDisplay.Set("deckSelectModule", module);
	}

	/// <summary>A list's row prefab (and the row's item prefab), each carrying its script.</summary>
	static void Items(Component someList, Type someItem, Type someChild = null)
	{
		someList.Set("prefabScrollItem", Prefab.Create(someItem.Name, someItem));
		if (someChild != null) someList.Set("prefabScrollItemChild", Prefab.Create(someChild.Name, someChild));
	}

	static List<Sprite> Sprites(string someName, int someCount)
	{
		return Enumerable.Range(1, someCount).Select(i => { var s = Sprite.Create(null, new Rect(), Vector2.zero); s.name = someName + i; return s; }).ToList();
	}
}
