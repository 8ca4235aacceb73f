/*
 * One reward entry's icon, card parent object and count text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2RewardScrollItemChild : MonoBehaviour {
	public UnityEngine.UI.Image imgItemIcon;

	public GameObject	cardObjectParent;

	public UnityEngine.UI.Text txtCount;
}
