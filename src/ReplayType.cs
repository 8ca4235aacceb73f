/// <summary>
/// None comes first, so a default ReplayType has no owner.
/// </summary>
public enum ReplayType
{
    /// <summary> なし </summary>
    None,
    /// <summary> 自分 </summary>
	Myself,
    /// <summary> 他人 </summary>
	Others
}
