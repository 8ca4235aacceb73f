using UnityEngine;

public enum SKILL_TRIGGER
{
	/// <summary>
	/// NONE is 0, so an unset trigger fires on nothing.
	/// </summary>
	NONE,
	SP_ATTACK,		//< ＳＰ技使った時
	PUT,			//< 誰かがデッキに出された時
	PUT_SELECT,		//< 自分がデッキに出された時
	ATTACK_ENEMY,	//< 敵に攻撃した時
	ATTACK_OVER,	//< 敵を倒した時
	DAMAGE,			//< 敵からダメージを受けた時
	DESTROY_SELF,	//< 死亡した時
	ATTACKED_LIVE,	//< 生きてる時に敵に攻撃された時
	ATTACKED_DEP,	//< 0.倒された時
}
