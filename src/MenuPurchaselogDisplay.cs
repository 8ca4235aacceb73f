/*
 * Exposes a scroll item prefab, the scroll content object and an announce object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPurchaselogDisplay : MonoBehaviour
{
	// Variables.
	public GameObject prefabScrollItem;
	public GameObject objScrollContent;
	public GameObject objAnnounce;
}
