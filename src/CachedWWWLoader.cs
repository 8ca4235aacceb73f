/*
 * Keeps a file cache of WWW responses in the temporary cache folder, with each file named by the
 * MD5 of its URL. Load serves the cached file when it is present. Otherwise it downloads, writes
 * the bytes on success and then calls back. ClearCache deletes the whole folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class CachedWWWLoader {
	static string cacheFolderPath {
		get {
			return Application.temporaryCachePath + "/WWWCache/";
		}
	}

	//キャッシュを入れる時に使うLoad
	public static IEnumerator Load(string url, Action<WWW> onLoaded) {
		// The file name is the 32-character hex MD5 of the UTF-8 URL, so each distinct URL maps to
		// its own file.
		string cachePath = MakeCacheFilePath(url);
		if (File.Exists(cachePath)) {
			using (var www = new WWW(MakeLocalFileURL(cachePath))) {
				yield return www;
				onLoaded(www);
			}
		}
		else {
			//キャッシュ化しないのでOnLoadedが<WWW>なのとDispose処理が行われている。
			using (var www = new WWW(url)) {
				yield return www;
				if (string.IsNullOrEmpty(www.error)) {
					yield return WriteCacheFile(cachePath, www.bytes);
				}
				onLoaded(www);
			}
		}
	}

	static string MakeCacheFilePath(string url) {
		using (var md5 = MD5.Create()) {
			var bytes = Encoding.UTF8.GetBytes(url);
			var hash = md5.ComputeHash(bytes);
			var filename = BitConverter.ToString(hash).Replace("-", string.Empty);
			return Path.Combine(cacheFolderPath, filename);
		}
	}

	static string MakeLocalFileURL(string path) {
		return "file:///" + path.TrimStart('/');
	}

	static IEnumerator WriteCacheFile(string path, byte[] data) {
		if (!Directory.Exists(cacheFolderPath)) {
			Directory.CreateDirectory(cacheFolderPath);
		}
		using (var fs = File.Create(path)) {
			var result = fs.BeginWrite(data, 0, data.Length, null, null);
			yield return new WaitUntil(() => result.IsCompleted);
		}
	}

	public static void ClearCache() {
		if (Directory.Exists(cacheFolderPath)) {
			Directory.Delete(cacheFolderPath, true);
		}
	}
}
