/*
 * Downloads the asset bundles listed in a server-side manifest into Unity's versioned cache, then
 * loads them into memory on demand and hands out assets from them. DownloadAssetBundleCoroutine
 * must reach COMPLETE first. It fetches the manifest, creates one AssetBundleData per bundle,
 * downloads the uncached ones one at a time while updating DLCount and DLFileNum, and finally
 * groups bundles by name with digits removed. LoadAssetBundleCoroutine, the Get methods and
 * UnloadAssetBundle all look up that group key, so "master" covers "master1" and "master2".
 * Bundles whose names contain "csv" or "text" are decoded through Mcrypt before use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;

public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager> {
	/// <summary>
	/// 進行状況
	/// </summary>
	public enum DL_STATUS {
		/// <summary>
		/// Within one run the status moves READY, MANIFEST, DOWNLOAD, COMPLETE in that order, and
		/// ERROR stops the run at whichever step failed.
		/// </summary>
		NONE,
		ERROR,
		READY,
		MANIFEST,
		DOWNLOAD,
		COMPLETE,
	};

	/// <summary>
	/// 読み込んだAssetBundle
	/// </summary>
	private AssetBundle wwwAssetBundle;

	/// <summary>
	/// 読み込んだManifest
	/// </summary>
	private AssetBundleManifest assetBundleManifest = null;

	/// <summary>
	/// アセットバンドルデータリストの辞書
	/// </summary>
	private Dictionary<string, List<AssetBundleData>> assetBundleDataListDic = null;

	/// <summary>
	/// When true, bundles are read from the project's AssetBundles/Android folder on disk instead
	/// of the server, so it must be set before the download starts.
	/// </summary>
	private bool _isLocalTest = false;
	public bool IsLocalTest {
		get => _isLocalTest;
		set => _isLocalTest = value;
	}

	/// <summary>
	/// Counts the bundles downloaded so far in this run; together with DLFileNum it gives progress,
	/// e.g. 2 of 5.
	/// </summary>
	private int dlCount = 0;
	public int DLCount => dlCount;

	private int dlFileNum = 0;
	public int DLFileNum => dlFileNum;

	private DL_STATUS dlstatus = DL_STATUS.NONE;
	public DL_STATUS DownloadStatus => dlstatus;

	/// <summary>
	/// アセットバンドル情報をサーバから取得
	/// </summary>
	/// <returns></returns>
	public IEnumerator DownloadAssetBundleCoroutine() {

		dlstatus = DL_STATUS.READY;

		string assetBundlePath = string.Empty;
		string assetManifestPath = string.Empty;

		//キャッシュを消去しても動作するようにキャッシュの初期化を待つ
		while (!Caching.ready) {
			yield return null;
		}

		//メモリからアンロード
		if(wwwAssetBundle != null)
		{
			// Frees the manifest bundle kept from a previous run, together with its loaded
			// objects, so a rerun starts fresh.
			wwwAssetBundle.Unload(true);
			wwwAssetBundle = null;
		}

		if(assetBundleDataListDic != null)
		{
			// Every bundle from a previous run is unloaded and the groups are cleared; the
			// dictionary stays empty if this run later fails.
			foreach(List<AssetBundleData> assetBundleDataList in assetBundleDataListDic.Values)
			{
				foreach(AssetBundleData assetBundleData in assetBundleDataList)
				{
					assetBundleData.Unload(true);
				}
			}
			assetBundleDataListDic.Clear();
		}

		if (_isLocalTest) {
			//ローカルテスト
			assetBundlePath = "file://" + Application.dataPath + "/AssetBundles/Android/";
			assetManifestPath = assetBundlePath + "Android";
		} else {
			//Assetbundleのパスを設定
			assetBundlePath = Config.ASSETBUNDLEROOT + Config.PLATFORM + "/" + string.Format("{0}/",SingletonMonoBehaviour<UserData>.Instance.Nodehead.resource);
			// The server layout is root, then the platform folder, then the resource segment from
			// Nodehead, e.g. root + "Android/" + resource + "/"; the manifest sits in that folder
			// under the name from Config.ASSET_BUNDLE_MANIFEST.
			assetManifestPath = assetBundlePath + Config.ASSET_BUNDLE_MANIFEST;
		}

		// Download manifest
		dlstatus = DL_STATUS.MANIFEST;

		// ManifestからAssetBundleのリストを取得
		using (WWW www = new WWW(assetManifestPath)) {
			while (!www.isDone) {
				yield return null;
			}

			// On failure the run ends at ERROR before any bundle list is built.
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.Log(www.error);
				dlstatus = DL_STATUS.ERROR;
				yield break;
			}

			this.wwwAssetBundle = www.assetBundle;

			// also cached, don't dispose
			this.assetBundleManifest = wwwAssetBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;

			// The manifest bundle must contain an asset named AssetBundleManifest, otherwise the
			// run stops at ERROR.
			if (this.assetBundleManifest == null) {
				dlstatus = DL_STATUS.ERROR;
				yield break;
			}
		}

		// The manifest has to be assigned before this point, because each AssetBundleData
		// constructor reads it from the singleton to check the cache.
		string[] assetNames = assetBundleManifest.GetAllAssetBundles();


		// アセットバンドル情報のリストを作る
		List<AssetBundleData> AssetBundleDataList = new List<AssetBundleData>();

		foreach (var assetName in assetNames) {
			var url = assetBundlePath + assetName;
			var assetBundleData = new AssetBundleData(assetName, url);
			AssetBundleDataList.Add(assetBundleData);
		}

		List<AssetBundleData> DLAssetList = new List<AssetBundleData>();

		// Only bundles whose manifest hash is not yet cached are queued; with 10 bundles of which
		// 7 are cached, DLFileNum becomes 3.
		foreach (var assetBundleData in AssetBundleDataList) {
			if (!assetBundleData.isDownloaded) {
				DLAssetList.Add(assetBundleData);
			}
		}

		dlCount = 0;
		dlFileNum = DLAssetList.Count;

		// Download AssetBundle
		dlstatus = DL_STATUS.DOWNLOAD;

		foreach (var assetBundleData in DLAssetList) {

			// Downloads run one at a time. DLCache signals failure only by leaving isDownloaded
			// false, which ends the run at ERROR and leaves the later bundles undownloaded.
			yield return StartCoroutine(assetBundleData.DLCache());

			if (!assetBundleData.isDownloaded) {
				dlstatus = DL_STATUS.ERROR;
				yield break;
			}

			dlCount++;
		}
		//アセットバンドル情報の取得完了
		dlstatus = DL_STATUS.COMPLETE;

		//"名前+数字"が名前になっているので数字を抜いて辞書に登録
		assetBundleDataListDic = new Dictionary<string, List<AssetBundleData>>();

		// Groups are built from the full list, cached bundles included, so a group holds every
		// numbered part whether or not it was downloaded in this run.
		foreach (var assetBundleData in AssetBundleDataList) {

			string name = RemoveNumberString(assetBundleData.name);

			if (!assetBundleDataListDic.ContainsKey(name)) {
				assetBundleDataListDic.Add(name, new List<AssetBundleData>());
			}

			assetBundleDataListDic[name].Add(assetBundleData);
		}
	}


	/// <summary>
	/// AssetBundleを読み込み
	/// </summary>
	/// <param name="bundleName"></param>
	/// <returns></returns>
	public  IEnumerator LoadAssetBundleCoroutine(string bundleName) {

		// Each bundle in the group is loaded in turn; Load returns at once for parts already in
		// memory.
		List<AssetBundleData> bundleDataList = assetBundleDataListDic[bundleName];

		//指定されたBundleNameのアセットを全て読み込む
		foreach (var bundleData in bundleDataList) {
			yield return bundleData.Load();
		}
	}


	/// <summary>
	/// AssetBundleを解放
	/// </summary>
	/// <param name="bundleName"></param>
	public void UnloadAssetBundle(string bundleName) {

		// Unloads every part of the group along with its loaded objects; the parts stay registered
		// and can be loaded again.
		var bundleDataList = assetBundleDataListDic[bundleName];

		foreach (var bundleData in bundleDataList) {
			bundleData.Unload(true);
		}

	}


	/// <summary>
	/// 指定されたAssetBundle内にある
	/// 指定された名前のデータを取得
	/// </summary>
	/// <param name="bundleName">AssetBundleName </param>
	/// <param name="assetName">AssetName </param>
	public T GetDataFromAssetBundle<T>(string bundleName, string assetName) where T : UnityEngine.Object {

		try {

			// entryNames is filled only by DLCache or Load, so a bundle that was already cached
			// and not yet loaded has none; the resulting NullReferenceException is caught below
			// and null is returned.
			var bundleDataList = assetBundleDataListDic[bundleName];

			foreach (var bundleData in bundleDataList) {
				if (bundleData.IsEntryName(assetName)) {
					// The first part whose entry list contains the short asset name (no folder, no
					// extension) supplies the asset.
					return bundleData.assetBundle.LoadAsset<T>(string.Format("{0}", assetName)); ;
				}
			}

			Debug.Log("not found:" + bundleName + "/" + assetName);

			return null;
		} catch (NullReferenceException e) {
			Debug.Log(e.ToString());

			return null;
		}
	}


	/// <summary>
	/// 指定されたAssetBundle内にある
	/// 指定された名前のデータを全て取得取得
	/// </summary>
	/// <param name="bundleName">AssetBundleName </param>
	public List<T> GetDataListFromAssetBundle<T>(string bundleName) where T : UnityEngine.Object {

		try {
			List<T> dataList = new List<T>();

			var bundleDataList = assetBundleDataListDic[bundleName];

			foreach (var bundleData in bundleDataList) {
				foreach (var entryName in bundleData.entryNames) {

					// Every entry of every part is added, even when LoadAsset<T> returns null for
					// an entry of another type, so the list length equals the total entry count.
					dataList.Add(bundleData.assetBundle.LoadAsset<T>(string.Format("{0}", entryName)));
				}
			}

			return dataList;
		} catch (NullReferenceException e) {
			Debug.Log(e.ToString());

			return null;
		}

	}


	public void CleanCache() {
		Caching.CleanCache();
	}

	/// <summary>
	/// 文字列内から数字を除外する
	/// </summary>
	private static string RemoveNumberString(string original) {

		string[] replaceTo = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

		// Removes every digit wherever it appears, e.g. "stage12" becomes "stage" and "bg2d"
		// becomes "bgd".
		string result = original;

		foreach (var item in replaceTo) {
			result = result.Replace(item, string.Empty);
		}

		return result;
	}




	/// <summary>
	/// AssetBundleのデータクラス
	/// </summary>
	class AssetBundleData {
		//アセットバンドルの名前
		public string name;
		//アセットバンドルのURL
		private string url;
		//アセットバンドルに含まれているデータのリスト
		/// <summary>
		/// ～csvのデータが登録されています
		/// </summary>
		public string[] entryNames;
		//アセットバンドル
		public AssetBundle assetBundle;
		//暗号化の有無
		public bool isCrypte = false;
		//読み込みの有無
		public bool isLoad = false;
		//読み込み進行状況
		public float progress = 0;
		//ダウンロードされたか
		public bool isDownloaded = false;

		/// <summary>
		/// The manifest must already be loaded. The bundle counts as downloaded when the cache
		/// holds the version matching its manifest hash.
		/// </summary>
		public AssetBundleData(string name, string url) {

			this.name = name;
			this.url = url;
			//このアセットがすでにダウンロードされたか
			var AssetBundleManifest = AssetBundleManager.Instance.assetBundleManifest;
			if (Caching.IsVersionCached(url, AssetBundleManifest.GetAssetBundleHash(name))) {
				this.isDownloaded = true;
				this.progress = 1;
			}


			//名前から暗号化の有無を判別
			if (name.Contains("csv")) {
				// Names containing "csv" or "text" mark the bundle as encrypted, which changes how
				// Load builds it.
				this.isCrypte = true;
			}

			if (name.Contains("text")) {
				this.isCrypte = true;
			}

		}

		/// <summary>
		/// アセットバンドルに含まれているデータ名を取得
		/// </summary>
		/// <param name="names"></param>
		void SetEntryNames(string[] names) {
			// Entries keep only the file name without folder or extension, e.g.
			// "assets/data/item.csv" becomes "item".
			this.entryNames = new string[names.LongLength];

			int index = 0;

			foreach (string path in names) {
				this.entryNames[index] = Path.GetFileNameWithoutExtension(path);
				index++;
			}
		}

		/// <summary>
		/// 指定した名前のデータがこのアセットバンドルに含まれているかを調べる
		/// </summary>
		/// <param name="name"></param>
		public bool IsEntryName(string name) {

			foreach (var item in this.entryNames) {
				// The comparison is exact and case-sensitive.
				if (String.Equals(item, name)) {
					return true;
				}
			}

			return false;
		}



		/*	アセットバンドルの読み込み
		 *	この処理ではメモリ上に読み込まない
		 */
		public IEnumerator DLCache() {

			var assetBundleManifest = AssetBundleManager.Instance.assetBundleManifest;

			// Passing the manifest hash makes Unity reuse the cached copy when it matches and
			// download a new one otherwise.
			using (WWW www = WWW.LoadFromCacheOrDownload(url, assetBundleManifest.GetAssetBundleHash(name))) {

				while (!www.isDone) {
					//読み込みの進捗を取得
					this.progress = www.progress;
					yield return null;
				}

				// On error isDownloaded stays false, which the manager treats as a failure.
				if (!string.IsNullOrEmpty(www.error)) {
					Debug.Log(www.error);
					yield break;
				}

				this.assetBundle = www.assetBundle;

				this.SetEntryNames(this.assetBundle.GetAllAssetNames());
			}

			this.progress = 1;
			this.isDownloaded = true;

			// The bundle is unloaded right after its entry names are read, so only the cached copy
			// remains until Load is called.
			this.assetBundle.Unload(true);
			Debug.Log("DL:" + this.name);
		}



		/// <summary>
		/// メモリにアセットバンドルを読み込む
		/// </summary>
		/// <returns></returns>
		public IEnumerator Load() {

			// Bundles that are already loaded are skipped; Unload clears this flag.
			if (isLoad) {
				yield break;
			}

			var assetBundleManifest = AssetBundleManager.Instance.assetBundleManifest;

			using (WWW www = WWW.LoadFromCacheOrDownload(this.url, assetBundleManifest.GetAssetBundleHash(this.name))) {

				while (!www.isDone) {
					yield return null;
				}

				if (!string.IsNullOrEmpty(www.error)) {
					Debug.Log(www.error);
					yield break;
				}

				if (this.isCrypte) {

					var crypteAssetBundle = www.assetBundle;

					// An encrypted bundle holds one TextAsset named after the bundle. Its bytes
					// are decoded with Mcrypt, and the result is opened from memory as the actual
					// bundle.
					var txt = crypteAssetBundle.LoadAsset<TextAsset>(string.Format("{0}", name));

					//複合化
					var decryptedData = new Mcrypt().decode(txt.bytes, Mcrypt.MasterDataCryptKey);

					//暗号化されたアセットの制放
					crypteAssetBundle.Unload(true);

					// The outer bundle is unloaded before the decoded one is created, so only the
					// decoded bundle stays in memory.
					var asyncCreateRequest
					    = AssetBundle.LoadFromMemoryAsync(decryptedData);

					while (!asyncCreateRequest.isDone) {
						yield return null;
					}
					this.assetBundle = asyncCreateRequest.assetBundle;
				}
				else {
					this.assetBundle = www.assetBundle;
				}

				this.SetEntryNames(this.assetBundle.GetAllAssetNames());
			}

			// isLoad is set only on success; an error leaves it false, so a later call retries.
			this.isLoad = true;

			Debug.Log("load:" + this.name);

		}



			/// <summary>
			/// AssetBundleをアンロード
			/// </summary>
		public void Unload(bool isUnloadAll) {

			// A bundle that was never downloaded or loaded has nothing to unload.
			if (assetBundle == null) { return; }

			assetBundle.Unload(isUnloadAll);
			this.isLoad = false;

			Debug.Log("unload:" + this.name);

		}


	}
}
