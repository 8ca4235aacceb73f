using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエストの敵 (npc) 1体。messageArray / seArray は put・msg・se アクトの番号 (1から) で引く。"0" は無し
/// </summary>
[System.Serializable]
public class EnemyData
{
	public int enemy_id;
	public string name;
	public string image;
	public string vs_image;
	public int sp1;
	public string[] messageArray;
	public string[] seArray;
	public string winMessage;
	public string winSE;
	public string loseMessage;
	public string loseSE;
}

/// <summary>
/// Asset holding the enemy rows, one EnemyData per enemy id.
/// </summary>
public class CSVEnemyData : ScriptableObject
{
	public List<EnemyData> enemyData;
}

public class BattleEnemy
{
	private static Dictionary<int, EnemyData> _enemyDic = null;

	/// <summary>
	/// The "enemy" CSV in the "csv" asset bundle, keyed by enemy_id, built once.
	/// </summary>
	public static Dictionary<int, EnemyData> EnemyDic {
		get {
			if (_enemyDic == null) {
				_enemyDic = new Dictionary<int, EnemyData>();
				CSVEnemyData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVEnemyData>("csv", "enemy");
				foreach (EnemyData row in data.enemyData) {
					_enemyDic.Add(row.enemy_id, row);
				}
			}
			return _enemyDic;
		}
	}
}
