/// <summary>
/// 真世界の記憶のジャンル (人物・出来事・その他)
/// </summary>
public enum SubEpisodeModeType
{
    EPISODE_CHARACTER,
    EPISODE_CURRENTEVENTS,
    EPISODE_OTHER,
    NODATA
}
