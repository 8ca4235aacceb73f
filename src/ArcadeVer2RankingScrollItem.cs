/*
 * Holds references to one ranking row's icon and text fields for display.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2RankingScrollItem : MonoBehaviour {
	public Image imgCharaIcon;

	public Text txtRanking;
	public Text txtName;
	public Text txtLevel;
	public Text txtTrophy;
	public Text txtAnnounce;
}
