/*
 * One message row: its text, its button and its list index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2MessagePopupScrollItem : MonoBehaviour {
	public Text	txtMessage;
	public Button		btnMessage;

	public int	serialNumber;
}
