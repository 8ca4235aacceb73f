using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class JobData
{
	public int JOB_ID;
	public string NAME;
	public JOB_TYPE JOB_TYPE;
	public string IMAGE;
	public int SP_ID_1;
}

/// <summary>
/// Asset holding the job rows, one JobData per job id.
/// </summary>
public class CSVJobData : ScriptableObject
{
	public List<JobData> jobData;
}

public class JOBSTATUS
{
	private static Dictionary<int, JobData> _jobDic = null;

	/// <summary>
	/// The "job" CSV in the "csv" asset bundle, keyed by JOB_ID, built once.
	/// </summary>
	public static Dictionary<int, JobData> JobDic {
		get {
			if (_jobDic == null) {
				_jobDic = new Dictionary<int, JobData>();
				CSVJobData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVJobData>("csv", "job");
				foreach (JobData row in data.jobData) {
					_jobDic.Add(row.JOB_ID, row);
				}
			}
			return _jobDic;
		}
	}
}
