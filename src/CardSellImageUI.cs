/*
 * Shows a card's sprite, loaded from Resources under "image/", and its cost, atk, def, charge and
 * num values as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSellImageUI : MonoBehaviour {
    [SerializeField] Image cardImage;
    [SerializeField] Text cardCostText;
    [SerializeField] Text CardAtkText;
    [SerializeField] Text CardDefText;
    [SerializeField] Text CardChargeText;
    [SerializeField] Text CardNumText;

    /// <summary>
    /// SetStatus does not assign this field; it holds whatever callers store in it.
    /// </summary>
    public CardStatus cardStatus;

    public void SetStatus(CardStatus status) {
        cardImage.sprite = Resources.Load("image/" + status.mainImageName, typeof(Sprite)) as Sprite;
        cardCostText.text = status.cost.ToString();
        CardAtkText.text = status.atk.ToString();
        CardDefText.text = status.def.ToString();
        CardChargeText.text = status.charge.ToString();
        CardNumText.text = status.num.ToString();
    }
}
