/*
 * Callbacks for placing a hand card: two queries, one of which returns the accepted positions
 * through an out list, and notifications for start, hover selection, placement and cancel.
 */
using System.Collections.Generic;

/// <summary>
/// 手札 (BattleHandCardUI) のドラッグで配置を問い合わせ・知らせる先。BattleMain が実装する
/// </summary>
public interface IBattleHandCardUI
{
	bool IActionPutStartEnabled(BattleMain.BattleCard battleCard);
	bool IActionPutEnabled(BattleMain.BattleCard battleCard, out List<int> battlePositions);
	void IActionPutStart(BattleMain.BattleCard battleCard);
	void IActionPutSelect(bool isPutDrag, BattleMain.BattleCard battleCard, int position);
	void IActionPutCard(BattleMain.BattleCard battleCard, int position);
	void IActionPutCancel();
}
