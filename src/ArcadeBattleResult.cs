/*
 * Shows an arcade battle result panel and, on request, swaps it for the reward confirmation panel,
 * handing that panel the stored node data so it can build its reward slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeBattleResult : BattleResult {

	public Text BattleType;
	public Text GetPointValue;
	public Text BeforePointValue;
	public Text AfterPointValue;
	public GameObject Arcadebattleresult;
	public GameObject Arcaderewardconfirmation;
	public Text WinValue;
	NodeDataMBT1240 _NodeDataMBT1240;
	public GameObject NumberofConsecutiveWins;
	public Image WinImage;
	public Image LostImage;

	public void InitializeAcadeBattleResult(NodeDataMBT1240 nodedata1240){
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// The result panel is hidden before the confirmation panel is shown, then
	/// ArcadeRewardConfirmation.Initialize is given _NodeDataMBT1240 to fill its win, streak and
	/// point reward slots.
	/// </summary>
	public void GotoRewardItemEvent(){
		Arcadebattleresult.SetActive (false);
		Arcaderewardconfirmation.SetActive (true);
		Arcaderewardconfirmation.GetComponent<ArcadeRewardConfirmation> ().Initialize (_NodeDataMBT1240);
	}

}
