/// <summary>
/// クエスト報酬の種類
/// </summary>
public enum QuestRewardType
{
    Clear
}
