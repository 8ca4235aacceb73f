/// <summary>
/// バトルオブザーバー (チュートリアルの台本) の命令
/// </summary>
public enum BATTLE_ORDER
{
	STOP,
	WAIT,
	TEXT,
	IMAGE_ADD,
	IMAGE_DEL,
	IMAGE_MOV,
	SET_SP,
	EVENT_PUT,
	EVENT_SP,
	EXIT,
}
