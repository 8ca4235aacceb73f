/// <summary>
/// NumberUI の数字の揃え方
/// </summary>
public enum NUMBER_ALIGNMENT
{
	CENTER,
	LEFT,
	RIGHT,
}
