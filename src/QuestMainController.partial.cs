// PlayStyleSelect, StoryCheck and SubEpisode name the back button type without its class
global using BackBtnType = QuestMainController.BackBtnType;

/// <summary>
/// クエスト画面 (戻るボタンで閉じる画面の種類)
/// </summary>
public partial class QuestMainController
{
    /// <summary>
    /// 戻るボタンで閉じる画面
    /// </summary>
    public enum BackBtnType
    {
        None,
        ChallengeQuestSelect,
        ChallengeQuestLst,
        QuestSelect,
        QuestChalenge,
        SubEpisode
    }
}
