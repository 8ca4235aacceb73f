/*
 * Exposes the player name text, name-change and inheriting buttons, BGM, SE and VOICE sliders, and
 * ON and OFF button pairs named LP and Official, plus flagInit.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuConfigDisplay : MonoBehaviour
{
	// Variables.
	public Text txtPlayerName;
	public Button btnPlayerNameChange;
	public Button btnInheriting;
	public Slider sliderForBGM;
	public Slider sliderForSE;
	public Slider sliderForVOICE;
	public Button btnLPON;
	public Button btnLPOFF;
	public Button btnOfficialON;
	public Button btnOfficialOFF;
	public bool flagInit;
}
