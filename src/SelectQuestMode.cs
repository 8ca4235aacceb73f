/// <summary>
/// クエストの遊び方 (バトル・ストーリー)
/// </summary>
public enum SelectQuestMode
{
    Battle,
    Story
}
