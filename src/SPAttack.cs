/*
 * Loads special-attack master rows into a lazily built static dictionary keyed by sp_id. Each
 * SPAttack copies one row and builds a Skill for every nonzero skill slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SPData{
	public int sp_id;
	public string name;
	public string sum;
	public int cost;
	public int recast;
	public int skill1;
	public int skill2;
	public int skill3;
	public int skill4;
	public int skill5;
}
public class CSVSPData : ScriptableObject{
	public List<SPData> spData;
}

// スペシャルアタックのマスタデータクラス
public class SPAttack {

	private int[] skillArray = new int[5];

	// スペシャルアタックのデータを作成
	public SPAttack(int spId)
	{
        // An unknown id returns early, leaving the properties at their defaults and skillList
        // null.
        if(!SpDic.ContainsKey(spId))
            return;

		SPData sp = SpDic[spId];

		this.spId = sp.sp_id;
		this.name = sp.name;
		this.sum = sp.sum;
		this.spCost = sp.cost;  // チャージポイント
		this.recast = sp.recast;	// 再利用可能になるまでのターン
			
		// 行動
		skillArray[0] = sp.skill1;
		skillArray[1] = sp.skill2;
		skillArray[2] = sp.skill3;
		skillArray[3] = sp.skill4;
		skillArray[4] = sp.skill5;

		skillList = new List<Skill>();
		// For example, skills 12, 0, 7, 0, 0 give two Skills, for 12 and then 7; order is kept and
		// gaps are skipped.
		for(int i = 0; i < 5; i++)
			if(skillArray[i] > 0)
				skillList.Add(new Skill(skillArray[i]));
	}

	static Dictionary<int, SPData> _spDic = null;
	public static Dictionary<int, SPData> SpDic{
		get{
			if(_spDic == null){
				_spDic = new Dictionary<int, SPData>();
				CSVSPData sps = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVSPData>("csv", "sp");
				
				foreach(SPData sp in sps.spData){
					int id = sp.sp_id;
					// Dictionary.Add throws if two rows share an sp_id.
					_spDic.Add(id,sp);
				}
			}
			return _spDic;
		}
	}
	public int spId {get;private set;}
	public string name {get;private set;}
	public string sum {get;private set;}
	public int spCost {get;private set;}
	public int recast {get;private set;}
	public List<Skill> skillList {get;private set;}
    
    /// <summary>
    /// The clone is rebuilt from master data by spId, so it gets new Skill instances and not the
    /// original's.
    /// </summary>
    public SPAttack Clone(){
		SPAttack sp = new SPAttack(spId);
        return sp;
    }
}
