/// <summary>
/// スキルの発動条件
/// </summary>
public enum SKILL_CON
{
	NONE,
	UPPER_HPM,
	NON_DAMAGED,
}
