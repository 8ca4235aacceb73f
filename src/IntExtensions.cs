/// <summary>
/// int の拡張
/// </summary>
public static class IntExtensions
{
	/// <summary>
	/// value を min から max (両端を含む) の範囲で循環させる。例: (3, 0, 2) は 0、(-1, 0, 2) は 2
	/// </summary>
	public static int Repeat(int value, int min, int max)
	{
		int range = max - min + 1;
		return min + ((value - min) % range + range) % range;
	}
}
