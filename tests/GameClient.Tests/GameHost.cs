using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The battle tests' way in, over the shared Game fixture: the boot scene at the title, and a player made and
/// logged in as LoginSystem does it (usr1210, usr1110, the bundles), without the title's modals.
/// </summary>
public static class GameHost
{
	/// <summary>The boot scene, with the start's scene prefabs.</summary>
	public static SceneController Boot()
	{
		Game.Boot();
		return SceneController.Instance;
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

	public static Dictionary<string, object> Call(string code, ConnectionCode enumCode, Dictionary<string, object> param)
	{
		return Game.Call(enumCode, param);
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
