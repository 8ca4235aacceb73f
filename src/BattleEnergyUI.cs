/*
 * Shows energy with one decimal and fills the gauge with the fraction toward the next whole point.
 * It also shows "-N" for a use amount, or nothing for 0 or less.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エネルギー表示: 今の値、次の 1 までのゲージ、ドラッグ中のカードが使う分
/// </summary>
public class BattleEnergyUI : MonoBehaviour
{
	[SerializeField] private Text energyText;
	[SerializeField] private Image energyGauge;
	[SerializeField] private Text useText;

	private bool isThisSide;

	public void Initialize(bool isThisSide)
	{
		this.isThisSide = isThisSide;
		ViewEnergyFloatValue(0f, 0f);
		ViewEnergyUseValue(0);
	}

	// energy: t_start 後の値, up: このターンの増加分
	public void ViewEnergyFloatValue(float energy, float up)
	{
		energyText.text = energy.ToString("0.0");
		// Example: energy 3.7 gives the text "3.7" and a fill of 0.7. At a whole value such as 4.0
		// the gauge is empty.
		energyGauge.fillAmount = energy - Mathf.Floor(energy);
	}

	// 0 で消す
	public void ViewEnergyUseValue(int num)
	{
		useText.text = (0 < num) ? "-" + num : string.Empty;
	}
}
