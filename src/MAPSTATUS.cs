/*
 * Lazily builds a dictionary of MapData keyed by SYMBOL_ID the first time MapDic is read. It loads
 * the data through the AssetBundleManager singleton with the arguments "csv" and "map", and every
 * later read gets the cached dictionary.
 */
using System.Collections.Generic;
using AssetBundles;

public class MAPSTATUS
{
	private static Dictionary<int, MapData> _mapDic = null;

	public static Dictionary<int, MapData> MapDic {
		get {
			if (_mapDic == null) {
				_mapDic = new Dictionary<int, MapData> ();
				CSVMapData datamap = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVMapData> ("csv", "map");
				foreach (MapData data in datamap.mapData) {
					int id = data.SYMBOL_ID;
					// Add throws on a repeated SYMBOL_ID, so each id in the map data must be
					// unique.
					_mapDic.Add (id, data);
				}
			}
			return _mapDic;
		}
	}
}
