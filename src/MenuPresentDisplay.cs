/*
 * Exposes scroll item and dummy item prefabs, the scroll content object, history and bulk-receive
 * buttons, and an unopened-count marker with its Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPresentDisplay : MonoBehaviour
{
	// Variables.
	public GameObject prefabScrollItem;
	public GameObject prefabScrollItemDummy;
	public Button btnGotoHistory;
	public Button btnBulkReceive;
	public GameObject objScrollContent;
	public GameObject objUnopendCount; // まだ開封してないアテンション
	public Text txtUnopendCount;

	public bool flagInit;
}
