/// <summary>
/// カード画像の表示の種類
/// </summary>
public enum CARD_IMAGE_TYPE
{
	DEFAULT,
	BATTLE_FIELD,
	BATTLE_HAND,
	DETAIL,
	COLLECTION,
}
