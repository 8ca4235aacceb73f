/*
 * Loads stamp definitions from the "stamp" asset in the "csv" bundle on the first access to
 * StampDic, keys them by stampID in a static dictionary, and keeps that dictionary for later
 * calls. The two lookups pick a stamp's image name or voice key for the given job. A job not
 * listed returns "0", and a stamp number missing from the dictionary throws KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スタンプデータ
/// </summary>
[System.Serializable]
public class StampData {
	public int stampID;
	public int group;
	/// <summary>
	/// stp_job1 to stp_job4 are image names for FIGHTER, NINJA, ELF and PRIEST in that order;
	/// vic_job1 to vic_job4 are the voice keys in the same order.
	/// </summary>
	public string stp_job1;
	public string stp_job2;
	public string stp_job3;
	public string stp_job4;
	public string vic_job1;
	public string vic_job2;
	public string vic_job3;
	public string vic_job4;
}

/// <summary>
/// スタンプデータ(csv変換用)
/// </summary>
public class CSVStampData : ScriptableObject {
	/// <summary>
	/// スタンプデータ
	/// </summary>
	public List< StampData > stampData;
}

/// <summary>
/// バトルスタンプ動作
///   スタンプデータ読み込みやスタンプ名取得用
/// </summary>
public class BattleStamp {

	private static Dictionary< int, StampData > _stampDic = null;
	/// <summary>
	/// スタンプデータ取得用Dictionary
	/// </summary>
	/// <value>The stamp dic.</value>
	public static Dictionary< int, StampData > StampDic {
		get {
			if( _stampDic == null ) {
				_stampDic = new Dictionary< int, StampData >();

				// Stamp data
				CSVStampData csv = SingletonMonoBehaviour< AssetBundleManager >.Instance.GetDataFromAssetBundle< CSVStampData >( "csv", "stamp" );
				foreach( StampData sd in csv.stampData ) {
					int stampID = sd.stampID;
					// Add throws ArgumentException if two rows share a stampID.
					_stampDic.Add( stampID, sd );
				}
			}

			return _stampDic;
		}
	}

	/// <summary>
	/// スタンプのイメージ名取得
	/// </summary>
	public static string GetStampImageName( JOB_TYPE type, int no ) {
		StampData st = StampDic[ no ];
		switch( type ) {
		case JOB_TYPE.FIGHTER:
			return st.stp_job1;
		case JOB_TYPE.NINJA:
			return st.stp_job2;
		case JOB_TYPE.ELF:
			return st.stp_job3;
		case JOB_TYPE.PRIEST:
			return st.stp_job4;
		default:
			break;
		}
		return "0";
	}

	/// <summary>
	/// スタンプ音名取得
	/// </summary>
	public static string GetStampVoiceKey( JOB_TYPE type, int no ) {
		StampData st = StampDic[ no ];
		switch( type ) {
		case JOB_TYPE.FIGHTER:
			return st.vic_job1;
		case JOB_TYPE.NINJA:
			return st.vic_job2;
		case JOB_TYPE.ELF:
			return st.vic_job3;
		case JOB_TYPE.PRIEST:
			return st.vic_job4;
		default:
			break;
		}
		return "0";
	}

}
