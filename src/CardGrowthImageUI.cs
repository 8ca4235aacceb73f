/*
 * Fills the text and image fields of a card growth view from one CardStatus. SetStatus writes the
 * name, level, cost, attack, defence, charge and skill name and sum into the detail labels. It
 * loads the main sprite from Resources and copies the cost, attack, defence and charge again onto
 * the card-face labels.
 */
using UnityEngine;
using UnityEngine.UI;
public class CardGrowthImageUI : MonoBehaviour {

    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text levelText;

    [SerializeField]
    private Text costText;

    [SerializeField]
    private Text atkText;

    [SerializeField]
    private Text defText;

    [SerializeField]
    private Text chargeText;

    [SerializeField]
    private Text skillText;

    [SerializeField]
    private Text sumText;

    [SerializeField]
    private Image cardImage;

    /// <summary>
    /// These card-face labels repeat the values already shown in the detail labels above.
    /// </summary>
    [SerializeField]
    private Text cardCostText;

    [SerializeField]
    private Text CardAtkText;

    [SerializeField]
    private Text CardDefText;

    [SerializeField]
    private Text CardChargeText;

    /// <summary>
    /// SetStatus does not write this field, so it keeps whatever was assigned elsewhere.
    /// </summary>
    public CardStatus cardStatus;

    public void SetStatus(CardStatus status)
    {
        nameText.text = status.name;
        levelText.text = status.lv.ToString();
        costText.text = status.cost.ToString();
        atkText.text = status.atk.ToString();
        defText.text = status.def.ToString();
        chargeText.text = status.charge.ToString();
        // status.skill must be non-null, or this line and the next throw.
        skillText.text = status.skill.name;
        sumText.text = status.skill.sum;
        // The path is "image/" plus mainImageName. If no Sprite is found there, the cast yields
        // null and the image shows no sprite.
        cardImage.sprite = Resources.Load("image/" + status.mainImageName, typeof(Sprite)) as Sprite;

        cardCostText.text = status.cost.ToString();
        CardAtkText.text = status.atk.ToString();
        CardDefText.text = status.def.ToString();
        CardChargeText.text = status.charge.ToString();

    }

   

}
