/*
 * Holds fixed app settings and builds server and web page addresses. ROOT and ASSETBUNDLEROOT can
 * be overridden by the GAME_ROOT and GAME_ASSETBUNDLE_ROOT environment variables.
 */
using UnityEngine;

public static class Config {

	public static readonly int APP_VERSION = 1001;
	public static readonly string GOOGLE_DEVELOPER_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	public static readonly string LOCAL_SAVEDATA_PATH = Application.persistentDataPath + "/savedata.bin";
	public static readonly string LOAD_PATH_FOR_ANDROID = "file://" + Application.persistentDataPath + "/savedata.bin";
	public static readonly string PLATFORM = "Android";

	public static readonly string ROOT = System.Environment.GetEnvironmentVariable("GAME_ROOT") ?? "https://api.gameservice.example/";
	public static readonly string API = ROOT + "obt_main/api/";
	public static readonly string ASSETBUNDLEROOT = System.Environment.GetEnvironmentVariable("GAME_ASSETBUNDLE_ROOT") ?? "https://web.gameservice.example/asset_bundle.rel/";
	public static readonly string INFO = "https://info.gameservice.example/web.view.rel.main/";
	public static readonly string WEBROOT = "https://web.gameservice.example/web.view.rel.contents/html/";

	/// <summary>
	/// Gives the manifest file name for the platform. With PLATFORM set to "Android" it returns
	/// "Android", and unknown platforms get "WebPlayer".
	/// </summary>
	public static string ASSET_BUNDLE_MANIFEST {
		get {
			if (PLATFORM == "iPhone") {
				return "iOS";
			}
			if (PLATFORM == "Android") {
				return "Android";
			}
			return "WebPlayer";
		}
	}

	/// <summary>
	/// These page addresses take a per-page folder from UserData's Nodehead, so that data must be
	/// loaded first.
	/// </summary>
	public static string RULE() {
		return WEBROOT + "agreement/" + UserData.Instance.Nodehead.agreement + "/index.html";
	}

	public static string HELP() {
		return WEBROOT + "help/" + UserData.Instance.Nodehead.help + "/index.html";
	}

	public static string MAINTENANCE() {
		return WEBROOT + "maintenance/" + UserData.Instance.Nodehead.maintenance + "/index.html";
	}

	public static string CONTACT() {
		// The support code is read from EncryptedPlayerPrefs and appended as the user-id query
		// value.
		return "https://support.gameservice.example/contact/?user-id=" + EncryptedPlayerPrefs.GetString("support_code");
	}
}
