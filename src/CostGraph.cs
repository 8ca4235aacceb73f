using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デッキのコスト分布 (コスト2〜6、6 は 6 以上) を棒で見せる
/// </summary>
public class CostGraph : MonoBehaviour
{
	// コスト2〜6 の棒と枚数
	[SerializeField]
	private Image[] m_bars;

	[SerializeField]
	private Text[] m_counts;

	/// <summary>
	/// 各コストの枚数を max 枚を満タンとして棒に出す
	/// </summary>
	public void Setup(int cost2, int cost3, int cost4, int cost5, int cost6, int max)
	{
		int[] counts = { cost2, cost3, cost4, cost5, cost6 };
		for (int i = 0; i < counts.Length; i++)
		{
			if (i < m_bars.Length)
			{
				m_bars[i].fillAmount = (float)counts[i] / max;
			}
			if (i < m_counts.Length)
			{
				m_counts[i].SetText(counts[i]);
			}
		}
	}
}
