/// <summary>
/// 場のカード (BattleCardUI) の長押しを知らせる先。BattleMain が実装する
/// </summary>
public interface IBattleCardUI
{
	void IActionBeginHoldCard(BattleMain.BattleCard battleCard);
	void IActionEndHoldCard(BattleMain.BattleCard battleCard);
}
