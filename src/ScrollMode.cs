/// <summary>
/// デッキ編集のカード一覧のモード (所持カードの一覧、生成できるカードも出す生成モード)
/// </summary>
public enum ScrollMode
{
	DECK,
	CRAFT,
}
