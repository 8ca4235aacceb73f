/*
 * Holds UI references for one opponent's portrait, name, job rank, trophies and ranking.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2Opponent : MonoBehaviour
{
    public Image imgChara;
    public Text txtName;
    public Text txtJobRank;
    public Text txtTrophy;
    public Text txtRanking;
}
