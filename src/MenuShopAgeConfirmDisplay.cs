/*
 * Exposes year and month input fields and an OK button, plus a flagInit value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuShopAgeConfirmDisplay : MonoBehaviour
{
	// Variables.
	public InputField inputFieldYear;
	public InputField inputFieldMonth;
	public Button btnOk;

	public bool flagInit;
}
