/// <summary>
/// スキル効果の継続条件
/// </summary>
public enum SKILL_CONTINUE
{
	ALIVE,
}
