using UnityEngine.UI;

/// <summary>
/// Holds references for the bulk sell confirm popup: copies sold per rarity and the gold and
/// craft points they bring.
/// </summary>
public class CardCollectionBulkSellConfirmPopup : PopupBase
{
    public Button btnClose;
    public Button btnCancel;
    public Button btnOk;
    public Text txtCountN;
    public Text txtCountR;
    public Text txtCountSR;
    public Text txtCountUR;
    public Text txtGold;
    public Text txtEther;

    /// <summary>
    /// Every count back to 0; only the rarities being sold are set after this.
    /// </summary>
    public void Init()
    {
        txtCountN.SetText(0);
        txtCountR.SetText(0);
        txtCountSR.SetText(0);
        txtCountUR.SetText(0);
        txtGold.SetText(0);
        txtEther.SetText(0);
    }
}
