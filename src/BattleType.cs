/// <summary>
/// アリーナのバトルの種類
/// </summary>
public enum BattleType
{
	Arena,
	KongameBattle,
	KogameResult,
	CASUAL,
	TOURNAMENT,
	PRIVATE,
}
