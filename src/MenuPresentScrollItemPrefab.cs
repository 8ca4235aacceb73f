/*
 * Component for one row of the present list, holding its image, card holder, text fields, receive
 * button and the PresentData it shows.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuPresentScrollItemPrefab : MonoBehaviour
{
	// =====================================
	// 変数
	// =====================================
	public Image imgPresent;
	public GameObject cardObjectParent;

	public Text txtItemData;
	public Text txtDetailData;
	public Text txtDateData;
	public Button btnReceive;

	public PresentData presentData;
}
