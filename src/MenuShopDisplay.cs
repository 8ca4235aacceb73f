/*
 * Exposes buttons for the normal shop, the special shop and btnRecoveryAction, plus flagInit.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuShopDisplay : MonoBehaviour
{
	// Variables.
	public Button btnGotoNormalShop;
	public Button btnRecoveryAction;
	public Button btnGotoSpecialShop;

	public bool flagInit;

}
