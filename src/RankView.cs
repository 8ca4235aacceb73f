using UnityEngine;

/// <summary>
/// 職業のランク (クラスのレベル) を数字で見せる
/// </summary>
public class RankView : MonoBehaviour
{
	// NowJobStatus で職業ごとのクラスが始まる位置 (ファイター4、ニンジャ3、エルフ3、プリースト3)
	private static readonly int[] m_firstIndex = { 0, 0, 4, 7, 10 };

	[SerializeField]
	private NumberUI m_rankNumber;

	/// <summary>
	/// jobId は job_id (11 ならファイターの1番目のクラス)
	/// </summary>
	public void SetRank(int jobId, JOB_TYPE type)
	{
		m_rankNumber.Number = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[m_firstIndex[(int)type] + jobId % 10 - 1].Joblevel;
	}
}
