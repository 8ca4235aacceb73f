extern alias server;
global using GameServer = server::GameServer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program as a player meets it: the server stand-in on a free local port and the boot scene, driven through the console's commands.
/// </summary>
public static class Game
{
	public const string Key = "test-key-0123456";
	static bool serverStarted;

	/// <summary>Starts the program from the boot scene; a new player unless keepPlayer (then the saved sid logs in again).</summary>
	public static SceneController Boot(bool keepPlayer = false)
	{
		StartServer();
		if (!keepPlayer)
		{
			// a new device: its own data folder and an empty bundle cache
			Environment.SetEnvironmentVariable("UNITY_DATA_ROOT", Path.Combine(Path.GetTempPath(), "gameclient-test-" + Guid.NewGuid().ToString("N")));
			Caching.CleanCache();
		}
		Mcrypt.ReqestCryptKey = Mcrypt.ResponseCryptKey = Mcrypt.MasterDataCryptKey = Key;
		Engine.Reset();
		BootScene.Build();
		Assert.True(WaitFor("TapToStart"), "the title screen did not come");
		return SceneController.Instance;
	}

	static void StartServer()
	{
		if (serverStarted) return;
		serverStarted = true;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		foreach (var name in new[] { "GAME_REQUEST_KEY", "GAME_RESPONSE_KEY", "GAME_MASTERDATA_KEY" }) Environment.SetEnvironmentVariable(name, Key);
		Environment.SetEnvironmentVariable("GAME_ROOT", "http://127.0.0.1:" + port + "/");
		Environment.SetEnvironmentVariable("GAME_ASSETBUNDLE_ROOT", "http://127.0.0.1:" + port + "/asset_bundle/");
		var listener = GameServer.Program.Start(Path.Combine(AppContext.BaseDirectory, "data"));
		new Thread(() => GameServer.Program.Serve(listener, CancellationToken.None)) { IsBackground = true }.Start();
	}

	/// <summary>Runs frames until an active object of that name is there.</summary>
	public static bool WaitFor(string name, int frames = 2000)
	{
		return Engine.RunUntil(() => Find(name) != null, frames);
	}

	public static GameObject Find(string name)
	{
		try { return HostConsole.Find(name); } catch (ArgumentException) { return null; }
	}

	/// <summary>Waits for the object, then clicks it.</summary>
	public static void Click(string name)
	{
		Assert.True(WaitFor(name), "no " + name + " to click");
		// a finger taps again while the screen takes no input (a request in flight)
		Assert.True(Engine.RunUntil(() => HostConsole.Execute("click " + name).StartsWith("clicked")), "input stayed off");
		Engine.RunFrames(2);
	}

	public static void Type(string name, string text)
	{
		Assert.True(WaitFor(name), "no " + name + " to type in");
		HostConsole.Execute("type " + name + " " + text);
	}

	/// <summary>The text shown in the active object of that name (or one of its children).</summary>
	public static string Text(string name)
	{
		return Find(name)?.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).FirstOrDefault(t => t.Length > 0);
	}

	/// <summary>One request through the game's NetworkManager; the whole reply (node_head and node_data).</summary>
	public static Dictionary<string, object> Call(ConnectionCode code, Dictionary<string, object> param)
	{
		param["code"] = code.ToString();
		string reply = null;
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect_GetAll(code, new Dictionary<string, object> { { "node_param", param } }, s => reply = s);
		Assert.True(Engine.RunUntil(() => reply != null), "no reply to " + code);
		return (Dictionary<string, object>)MiniJSON.Json.Deserialize(reply);
	}

	/// <summary>A new player from the title to the main page: start-mode choice, agreement, name, download (the server counts the tutorial as done).</summary>
	public static void NewPlayerToMainPage(string name = "Tester")
	{
		Boot();
		Click("TapToStart");
		Click("LoginButton");
		Click("btnNewUser");
		Click("AgreementConfirmModal(Clone)/btnOk");
		Type("nameInputField", name);
		Click("PlayerNameInputModal(Clone)/btnOk");
		Assert.True(WaitFor("Right"));
		GameServer.Player.Find(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)).tutorial_count = 4;
		Click("Right");
		Click("DownloadManager(Clone)/btnOk");
		Assert.True(Engine.RunUntil(() => Text("Header/txtName") == name, 4000), "the main page did not come");
	}

	/// <summary>Makes an account (usr1210) and logs in (usr1110) as LoginSystem does, then downloads and loads the bundles, without the title's modals.</summary>
	public static Dictionary<string, object> LogIn()
	{
		EncryptedPlayerPrefs.SetString(UserData.Instance.PlayerPrefsKey, Guid.NewGuid().ToString("N"));
		Call(ConnectionCode.usr1210, new Dictionary<string, object> { { "name", "テスト" }, { "platform_type", 2 } });
		var login = (Dictionary<string, object>)Call(ConnectionCode.usr1110, new Dictionary<string, object> { { "platform_type", 2 } })["node_data"];
		UserData.Instance.UserID = (string)login["guid"];
		UserData.Instance.LoginID = Convert.ToInt32(login["lid"]);
		UserData.Instance.TutorialCount = Convert.ToInt32(login["tutorial_count"]);
		var bundles = SingletonMonoBehaviour<AssetBundleManager>.Instance;
		bool loaded = false;
		bundles.StartCoroutine(LoadBundles(bundles, () => loaded = true));
		if (!Engine.RunUntil(() => loaded)) throw new TimeoutException("bundles");
		return login;
	}

	static System.Collections.IEnumerator LoadBundles(AssetBundleManager bundles, Action done)
	{
		yield return bundles.StartCoroutine(bundles.DownloadAssetBundleCoroutine());
		foreach (string name in new[] { "csv", "text", "card", "job", "enemy", "image", "bgm", "se", "voice" })
			yield return bundles.StartCoroutine(bundles.LoadAssetBundleCoroutine(name));
		SingletonMonoBehaviour<SoundManager>.Instance.AddSoundsFromAssetBundle();
		done();
	}

	/// <summary>Runs frames until the condition holds, or fails with what the screen shows.</summary>
	public static void RunUntil(Func<bool> condition, int maxFrames, string what)
	{
		if (!Engine.RunUntil(condition, maxFrames, 0)) throw new TimeoutException(what + "\n" + HostConsole.Tree());
	}

	/// <summary>The active scene root of this type under SceneController, once there.</summary>
	public static T Root<T>() where T : Component
	{
		var controller = UnityEngine.Object.FindObjectOfType<SceneController>();
		return controller == null ? null : controller.GetComponentInChildren<T>();
	}

	public static T Get<T>(object target, string field)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType) {
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new ArgumentException(field);
	}
}
