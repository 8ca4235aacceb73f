/// <summary>
/// 召喚の種類 ("summon" テーブルの type)。src はキーとしてしか使わない
/// </summary>
public enum SUMMON_TYPE
{
}
