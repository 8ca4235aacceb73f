/*
 * Holds one deck row's button, image, name text and the deck it represents.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2DeckSelectPopupScrollItem : MonoBehaviour {
	public Button btnDeckSelect;
	public Image imgDeckSelect;
	public Text txtDeckName;

	public UserDeckData	userDeckData = new UserDeckData ();
}
