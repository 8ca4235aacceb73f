using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using MiniJSON;
using UnityEngine;
using UnityEngine.EventSystems;

// The engine stand-in is one static world: the tests that drive it run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program as its start command runs it, for tests: the game server stand-in (a process of its own, started once),
/// the boot scene's managers and SceneController, and a player account logged in with the bundles loaded.
/// </summary>
public static class GameHost
{
	static Process server;

	/// <summary>Starts the server once, on a free port, and points the client's settings at it.</summary>
	static void StartServer()
	{
		if (server != null) return;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string root = "http://127.0.0.1:" + port + "/";
		var settings = new Dictionary<string, string> {
			{ "GAME_ROOT", root }, { "GAME_ASSETBUNDLE_ROOT", root + "asset_bundle/" }, { "GAME_REQUEST_KEY", "request-key-0001" },
			{ "GAME_RESPONSE_KEY", "respons-key-0002" }, { "GAME_MASTERDATA_KEY", "master-key-00003" },
			{ "UNITY_DATA_ROOT", Path.Combine(Path.GetTempPath(), "gameclient-tests-" + port) },
		};
		foreach (var setting in settings) Environment.SetEnvironmentVariable(setting.Key, setting.Value);
		Mcrypt.ReqestCryptKey = settings["GAME_REQUEST_KEY"];
		Mcrypt.ResponseCryptKey = settings["GAME_RESPONSE_KEY"];
		Mcrypt.MasterDataCryptKey = settings["GAME_MASTERDATA_KEY"];

		// tests/GameClient.Tests/bin/CONFIG/net10.0 → stubs/GameServer/bin/CONFIG/net10.0
		var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
		string dll = Path.Combine(bin.Parent.Parent.Parent.Parent.Parent.FullName, "stubs", "GameServer", "bin", bin.Parent.Name, bin.Name, "GameServer.dll");
		var start = new ProcessStartInfo("dotnet", "\"" + dll + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		server = Process.Start(start);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (!server.HasExited) server.Kill(); };
		string line;
		while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("listening")) { }
		// its log is kept from filling the pipe
		new System.Threading.Thread(() => server.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
	}

	/// <summary>A new world: the boot scene's managers and SceneController with the given scene prefabs (the others blank).</summary>
	public static SceneController Boot(Dictionary<string, GameObject> scenes)
	{
		StartServer();
		Engine.Reset();
		var userData = GameObject.CreateAsset("UserData");
		userData.AddComponent<UserData>();
		Resources.Register("UserData", userData);
		new GameObject("EventSystem", typeof(EventSystem));
		new GameObject("GameManager", typeof(GameManager));
		new GameObject("SoundManager", typeof(SoundManager));
		new GameObject("NetworkManager", typeof(PrideTor.NetworkManager));
		new GameObject("AssetBundleManager", typeof(AssetBundleManager));
		new GameObject("ModalWindow", typeof(ModalWindow));
		var controller = new GameObject("SceneController", typeof(SceneController)).GetComponent<SceneController>();
		foreach (var scene in scenes) Set(controller, scene.Key, scene.Value);
		Engine.RunFrames(2);
		return controller;
	}

	/// <summary>A scene prefab carrying its root class (its serialized fields blank placeholders, as missing art).</summary>
	public static GameObject Scene(string name, Type root)
	{
		var scene = GameObject.CreateAsset(name);
		if (root != null) scene.AddComponent(root);
		return scene;
	}

	/// <summary>Makes an account (usr1210) and logs in (usr1110) as LoginSystem does, then downloads and loads the bundles.</summary>
	public static Dictionary<string, object> LogIn()
	{
		EncryptedPlayerPrefs.SetString(UserData.Instance.PlayerPrefsKey, Guid.NewGuid().ToString("N"));
		Call("usr1210", ConnectionCode.usr1210, new Dictionary<string, object> { { "name", "テスト" }, { "platform_type", 2 } });
		var login = (Dictionary<string, object>)Call("usr1110", ConnectionCode.usr1110, new Dictionary<string, object> { { "platform_type", 2 } })["node_data"];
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

	/// <summary>One request through NetworkManager; the whole reply (node_head and node_data).</summary>
	public static Dictionary<string, object> Call(string code, ConnectionCode enumCode, Dictionary<string, object> param)
	{
		param["code"] = code;
		string reply = null;
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect_GetAll(enumCode, new Dictionary<string, object> { { "node_param", param } }, s => reply = s);
		if (!Engine.RunUntil(() => reply != null)) throw new TimeoutException(code);
		return (Dictionary<string, object>)Json.Deserialize(reply);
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

	public static void Set(object target, string field, object value)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType) {
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new ArgumentException(field);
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
