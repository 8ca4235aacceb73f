using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class JobLevelData
{
	public JOB_TYPE JOBTYPE;
	public int LV;
	public int EXP;
}

/// <summary>
/// Asset holding the job level rows: the experience each level needs.
/// </summary>
public class CSVJobLevelData : ScriptableObject
{
	public List<JobLevelData> jobLevelData;
}

public class JOBLEVELSTATUS
{
	private static List<JobLevelData> _jobLvDic = null;

	/// <summary>
	/// The "joblevel" CSV in the "csv" asset bundle, read once.
	/// </summary>
	public static List<JobLevelData> JobLvDic {
		get {
			if (_jobLvDic == null) {
				CSVJobLevelData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVJobLevelData>("csv", "joblevel");
				_jobLvDic = data.jobLevelData;
			}
			return _jobLvDic;
		}
	}
}
