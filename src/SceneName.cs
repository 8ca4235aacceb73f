/// <summary>
/// Scene name.
/// </summary>
public enum SceneName
{
	/// <summary>
	/// LOGO is 0, and later values follow declaration order, so reordering renumbers them.
	/// </summary>
	LOGO,
    LOGIN,
	TITLE,
	MAINPAGE,
	QUEST,
	ARCADE,
	BATTLE,
	DECKEDIT,
	CARDMANEGEMENT,
	STORYPLAYBACK,
	GACHA,
	MENU,
	LOGINBONUS,
	TUTORIAL,
    STORYTEST,
}
