/// <summary>
/// スキルエフェクトの動き
/// </summary>
public enum SKILL_GE_TYPE
{
	ROTATION,
	TARGET_LINEAR,
	TARGET_CURVE,
	SAME_ORDER,
}
