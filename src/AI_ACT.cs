/// <summary>
/// 相手側の行動 (AIData.act)。src に AIData の行を読む所は無い
/// </summary>
public enum AI_ACT
{
}
