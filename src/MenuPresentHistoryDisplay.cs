/*
 * Exposes a scroll item prefab, a dummy item prefab and the scroll content object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPresentHistoryDisplay : MonoBehaviour
{
	// Variables.
	public GameObject prefabScrollItem;
	public GameObject prefabScrollItemDummy;
	public GameObject objScrollContent;
}
