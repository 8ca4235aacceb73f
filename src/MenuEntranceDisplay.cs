/*
 * Exposes the menu buttons and two attention markers, present and info, each a GameObject paired
 * with a count Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuEntranceDisplay : MonoBehaviour
{
	// Variables.
	public Button btnGotoPresent;
	public Button btnGotoShop;
	public Button btnGotoConfig;
	public Button btnOpenProfile;
	public Button btnOpenInfo;
	public Button btnOpenHelp;
	public Button btnOpenRule;
	public Button btnGotoPurchaselog;
	public Button btnOpenEnquiry;
	public GameObject objPresentAttension; // presentアテンションマーク
	public Text txtPresentAttension;
	public GameObject objInfoAttension; // infoアテンションマーク
	public Text txtInfoAttension;

	public bool flagInit;

	public void SettingAttension (int somePresentAttensionCount, int someInfoAttensionCount)
	{
		// For example, SettingAttension(3, 0) shows the present marker with text 3 and hides the
		// info marker. Any non-zero count, negative included, shows its marker, and the count text
		// is written even when hidden.
		objPresentAttension.SetActive (somePresentAttensionCount == 0 ? false : true);
		txtPresentAttension.SetText (somePresentAttensionCount);
		objInfoAttension.SetActive (someInfoAttensionCount == 0 ? false : true);
		txtInfoAttension.SetText (someInfoAttensionCount);
	}
}
