/// <summary>
/// 共有するレシピID (ルーム番号) の置き場
/// </summary>
public static class RecpeIDSetter
{
	public static string RecipeidStatic;
}
