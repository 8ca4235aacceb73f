/*
 * Callbacks for SP attacks: hold begin and end, an enabled check, a start that hands back a
 * function producing candidate target cards, target selection, the attack and cancel.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// SP ボタン (BattleSPUI) の長押し・ドラッグで SP 攻撃を問い合わせ・知らせる先。BattleMain が実装する
/// </summary>
public interface IBattleSPUI
{
	void IActionBeginHoldSP(SPAttack sp);
	void IActionEndHoldSP(SPAttack sp);
	bool IActionSPEnabled(BattleMain.BattlePlayer player, SPAttack sp);
	void IActionSPStart(BattleMain.BattlePlayer player, SPAttack sp, out Func<List<BattleMain.BattleCard>> GetTargets);
	void IActionSPSelect(BattleMain.BattlePlayer player, SPAttack sp, bool isSelect, BattleMain.BattleCard targetCard);
	void IActionSPAttack(BattleMain.BattlePlayer player, SPAttack sp, BattleMain.BattleCard targetCard);
	void IActionSPCancel();
}
