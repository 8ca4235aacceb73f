/*
 * Holds one replay row's widgets plus the values its click listeners read back.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2ReplaySelectPopupScrollItem : MonoBehaviour {
	public Button	btnPlayer1Icon;
	public Button	btnPlayer2Icon;
	
	public Image	imgPlayer1Icon;
	public Image	imgPlayer2Icon;

	public Text		txtOther;
	public Text		txtBattleMode;
	public Text		txtPlayer1Name;
	public Text		txtPlayer2Name;
	public Text		txtPlayer1LastLife;
	public Text		txtPlayer2LastLife;
	public Text		txtBattleDate;
	public Text		txtViewCount;

	public Button	btnGotoReplay;

	/// <summary>
	/// The index in replay_list, passed to the select callback when btnGotoReplay is clicked.
	/// </summary>
	public int		dataNumber;

	/// <summary>
	/// The user code of the home side's first player; userCodeEnemy is the first player of the
	/// other group.
	/// </summary>
	public string	userCodeHome;
	public string	userCodeEnemy;
}
