using UnityEngine.UI;

/// <summary>
/// Holds references for the sell complete popup: the gold and craft points the sale brought.
/// </summary>
public class CardCollectionSellCompletePopup : PopupBase
{
    public Button btnOk;
    public Text txtGetGold;
    public Text txtGetSoul;
}
