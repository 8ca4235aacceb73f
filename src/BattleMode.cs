/// <summary>
/// バトルモード
/// </summary>
public enum BattleMode
{
    /// <summary>
    /// TUTORIAL is 0, so an unset BattleMode reads as TUTORIAL.
    /// </summary>
    TUTORIAL,
    VSCPU,
    ARCADE,
    MULTI,
    FRIEND,
    REPLAY,
}
