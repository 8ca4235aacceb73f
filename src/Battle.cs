/// <summary>
/// バトルの共通定義
/// </summary>
public static class Battle
{
	/// <summary>
	/// node_head.battle_type の値
	/// </summary>
	public enum Type
	{
		NONE = 0,
		QUEST = 11,
		CHALLENGE = 21,
		ARENAMATCHING = 31,
		ARENABATTLE = 32,
		KOGAMERESULT = 34,
	}

	/// <summary>
	/// チュートリアルの回数 (0から) に対応するバトルデータ (text バンドル) の名前
	/// </summary>
	public static string GetTutorialTextName(int tutorialCount)
	{
		return "tutorial" + tutorialCount;
	}
}
