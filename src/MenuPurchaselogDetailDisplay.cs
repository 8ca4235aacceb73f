/*
 * Exposes a scroll item prefab, the scroll content object, and a detail title object with its
 * Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPurchaselogDetailDisplay : MonoBehaviour
{
	// Variables.
	public GameObject prefabScrollItem;
	public GameObject objScrollContent;
	public GameObject objDetailTitle;
	public Text txtDetailTitle;
}
