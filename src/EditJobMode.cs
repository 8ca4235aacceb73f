/// <summary>
/// デッキ編集のカード一覧に出す職業 (全体、デッキの職業、共通)
/// </summary>
public enum EditJobMode
{
	ALL,
	NORMAL,
	COMMON,
}
