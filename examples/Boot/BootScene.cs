// The boot scene, laid out as the Unity scene and prefabs would hold it: the managers, SceneController with one prefab per scene, and the Resources prefabs.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class BootScene
{
	public static void Build()
	{
		// UserData and SocketController are registered as Resources prefabs, so they are loaded by
		// name and are not placed in the boot scene.
		Resources.Register("UserData", Prefab.Create("UserData", typeof(UserData)));
		var socketController = Prefab.Create("SocketController", typeof(SocketManager), typeof(SocketIO.SocketIOComponent));
		// The SocketManager's "socket" field points at the SocketIOComponent on the same prefab,
		// so both components must be on it before this line.
		socketController.GetComponent<SocketManager>().Set("socket", socketController.GetComponent<SocketIO.SocketIOComponent>());
		Resources.Register("SocketController", socketController);

		// Each manager is a plain scene object that carries one component.
		new GameObject("EventSystem", typeof(EventSystem));
		new GameObject("GameManager", typeof(GameManager));
		new GameObject("SoundManager", typeof(SoundManager));
		new GameObject("NetworkManager", typeof(PrideTor.NetworkManager));
		new GameObject("AssetBundleManager", typeof(AssetBundleManager));
		new GameObject("Receiver", typeof(Receiver));
		// ModalWindow gets a one-button and a two-button dialog; the bool decides whether a Left
		// button is built.
		new GameObject("ModalWindow", typeof(ModalWindow)).GetComponent<ModalWindow>()
			.Set("modal1ButtonPrefab", DialogPrefab("Modal1Button", false))
			.Set("modal2ButtonPrefab", DialogPrefab("Modal2Button", true));

		var root = new GameObject("SceneController");
		// The canvas is a child of the SceneController root, and the fade image is a child of that
		// canvas.
		var canvas = Prefab.Child(root, "SceneControllerCanvas", typeof(Canvas));
		var controller = root.AddComponent<SceneController>()
			.Set("SceneRootObject", Prefab.Child(root, "SceneRoot"))
			.Set("SceneControllerCanvas", canvas)
			.Set("SceneFadeObject", Prefab.Child(canvas, "SceneFade", typeof(Image)))
			.Set("footerPrefab", Prefab.Create("Footer", typeof(FooterVer2)));
		// Each key names a SceneController field that holds one scene prefab. Logo goes on to
		// Title and LoginBonus to MainPage through AutoNextScene.
		controller
			.Set("LogoScene", Splash("Logo", SceneName.TITLE))
			.Set("TitleScene", TitleScene())
			.Set("LoginScene", LoginScene())
			.Set("MainPageScene", MainPageScene())
			.Set("LoginBonus", Splash("LoginBonus", SceneName.MAINPAGE))
			.Set("QuestScene", QuestScene.Create())
			.Set("ArcadeScene", ArenaScene.Create())
			.Set("BattleScene", BattleScene.Create())
			.Set("DeckEditScene", DeckScenes.DeckEdit())
			.Set("CardManagementScene", DeckScenes.CardManagement())
			.Set("StoryPlayBackScene", QuestScene.Story("StoryPlayBack"))
			.Set("GachaScene", Scene("Gacha"))
			.Set("MenuScene", MenuScene())
			.Set("TutorialScene", Scene("Tutorial", typeof(TutorialMain)))
			.Set("Storytest", QuestScene.Story("StoryTest"));
	}

	/// <summary>A scene prefab carrying its root class.</summary>
	public static GameObject Scene(string name, params Type[] components)
	{
		// With no component types this is an empty object, as Gacha gets.
		return Prefab.Create(name, components);
	}

	/// <summary>A button in the prefab wired to a public method of the component, as the inspector wires it.</summary>
	public static GameObject Button(GameObject parent, string name, Component target, string method)
	{
		var button = Prefab.Child(parent, name, typeof(Image), typeof(Button));
		// The method is named by a string, so it must match a public method on target; renaming
		// that method gives no compile error.
		button.GetComponent<Button>().onClick.AddPersistentListener(target, method);
		return button;
	}

	/// <summary>A modal prefab with the background and window objects that ModalWindow.ModalObject looks for by name.</summary>
	public static GameObject Modal(string name, Type script, string bgName = "Modal BG", string windowName = "Modal Main")
	{
		// The name defaults match what ModalWindow.ModalObject looks for; callers pass other names
		// where their prefab uses other names.
		var modal = Prefab.Create(name, script);
		Prefab.Child(modal, bgName, typeof(Image));
		Prefab.Child(modal, windowName, typeof(CanvasGroup));
		return modal;
	}

	/// <summary>A scene that only shows itself and goes on (no script for it in src).</summary>
	static GameObject Splash(string name, SceneName next)
	{
		var scene = Scene(name, typeof(AutoNextScene));
		scene.GetComponent<AutoNextScene>().nextScene = next;
		return scene;
	}

	/// <summary>ModalWindow's own dialog: background image, Base window, Title, Message and the Right (and Left) buttons with their labels.</summary>
	static GameObject DialogPrefab(string name, bool twoButtons)
	{
		var dialog = Prefab.Create(name, typeof(Image));
		var window = Prefab.Child(dialog, "Base", typeof(CanvasGroup));
		Prefab.Child(window, "Title", typeof(Text));
		Prefab.Child(window, "Message", typeof(Text));
		// A one-button dialog gets only Right; a two-button one gets Right then Left, each with a
		// Text child for its label.
		foreach (var side in twoButtons ? new[] { "Right", "Left" } : new[] { "Right" })
			Prefab.Child(Prefab.Child(window, side, typeof(Image), typeof(Button)), "Text", typeof(Text));
		return dialog;
	}

	static GameObject TitleScene()
	{
		var scene = Scene("Title", typeof(TitleSceneController));
		var title = scene.GetComponent<TitleSceneController>();
		Button(scene, "TapToStart", title, "OnClickThisObject");
		Button(scene, "MenuButton", title, "OnClickMenuButton");
		// The title menu uses "Menu" and "Window" in place of the default background and window
		// names.
		var menu = Modal("TitleMenu", typeof(TitleMenuModal), "Menu", "Window");
		var menuScript = menu.GetComponent<TitleMenuModal>();
		// CloseButton gets no persistent listener here.
		Prefab.Child(menu, "CloseButton", typeof(Image), typeof(Button));
		Button(menu, "CacheClearButton", menuScript, "OnClickCashClear");
		Button(menu, "InquiryButton", menuScript, "OnClickInquiry");
		Button(menu, "NewsButton", menuScript, "OnClickNews");
		menuScript.Set("webViewModal", Modal("WebviewModal", typeof(WebviewModal)));
		title.modalPrefab = menu;
		return scene;
	}

	static GameObject LoginScene()
	{
		var scene = Scene("Login", typeof(LoginSystem));
		var login = scene.GetComponent<LoginSystem>();
		Button(scene, "LoginButton", login, "LoginButton");
		// Every modal is held in its own LoginSystem field. The download manager uses the popup
		// names instead of the defaults.
		login.Set("startModeSelectModal", Modal("StartModeSelectModal", typeof(StartModeSelectModal)))
			.Set("takeOverInputModal", Modal("TakeOverInputModal", typeof(TakeOverInputModal)))
			.Set("agreementConfirmModal", Modal("AgreementConfirmModal", typeof(AgreementConfirmModal)))
			.Set("playerNameInputModal", Modal("PlayerNameInputModal", typeof(PlayerNameInputModal)))
			.Set("downloadManagerPrefab", Modal("DownloadManager", typeof(DownloadManager), "Img Popup BG", "Popup Main"));
		return scene;
	}

	static GameObject MainPageScene()
	{
		var scene = Scene("MainPage", typeof(MainPage));
		Prefab.Child(scene, "Header", typeof(Header));
		var missions = Prefab.Child(scene, "MissionButton", typeof(Image), typeof(Button), typeof(MissionButton)).GetComponent<MissionButton>();
		// The mission button's listener targets its own MissionButton component, not the page.
		missions.GetComponent<Button>().onClick.AddPersistentListener(missions, "OnClickThisButton");
		var window = Modal("MissionWindow", typeof(MissionWindow), "MissionWindow", "MissionListBG");
		Prefab.Child(window, "CloseButton", typeof(Image), typeof(Button));
		missions.Set("m_button", missions.GetComponent<Button>()).Set("MissonPopUp", window);
		scene.GetComponent<MainPage>().Set("m_missionButton", missions);
		// DeckList builds into this same scene object, so it runs after the header and mission
		// button are in place.
		DeckScenes.DeckList(scene);
		return scene;
	}

	static GameObject MenuScene()
	{
		var scene = Scene("Menu", typeof(MenuSceneManager));
		scene.GetComponent<MenuSceneManager>()
			.Set("headerObject", Prefab.Child(scene, "Header", typeof(Header)))
			.Set("prefabWebview", Modal("WebviewModal", typeof(WebviewModal)))
			.Set("prefabProfile", DeckScenes.Profile());
		// the special shop's rows sit deeper in the shelf than blank placeholders reach
		scene.GetComponentInChildren<MenuShopSpecialDisplay>().Set("objPrefabScrollItem", Prefab.Create("MenuShopSpecialScrollItem", typeof(MenuShopSpecialScrollItemPrefab)));
		return scene;
	}
}
