using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 召喚データ
/// </summary>
[System.Serializable]
public class SummonData {
	public SUMMON_TYPE type;
	public List< int > cardIDList;
}

/// <summary>
/// 召喚データ(csv変換用)
/// </summary>
public class CSVSummonData : ScriptableObject {
	/// <summary>
	/// 召喚データ
	/// </summary>
	public List< SummonData > summonData;
}

/// <summary>
/// バトル召喚システム
///   召喚カードデータ読み込み呼び出し用
/// </summary>
public class BattleSummon : MonoBehaviour {

	private static Dictionary< SUMMON_TYPE, SummonData > _summonDic = null;
	/// <summary>
	/// 召喚データ取得用Dictionary
	/// </summary>
	/// <value>The summon dic.</value>
	public static Dictionary< SUMMON_TYPE, SummonData > SummonDic {
		get {
			// Loaded lazily and cached. Each SUMMON_TYPE may appear only once in the data, or Add
			// throws.
			if( _summonDic == null ) {
				_summonDic = new Dictionary< SUMMON_TYPE, SummonData >();

				// Summon data
				CSVSummonData csv = SingletonMonoBehaviour< AssetBundleManager >.Instance.GetDataFromAssetBundle< CSVSummonData >( "csv", "summon" );
				foreach( var sd in csv.summonData ) {
					SUMMON_TYPE type = sd.type;
					_summonDic.Add( type, sd );
				}
			}

			return _summonDic;
		}
	}

}
