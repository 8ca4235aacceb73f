/*
 * Shows a card growth result as a before-and-after comparison from two CardStatus values.
 * SetStatus writes level, attack, defence and charge from beforeStatus into the before labels and
 * the same four from afterStatus into the after labels. The skill name and sum, the sprite, and
 * the card-face cost and stats come only from afterStatus. The arrow and up images are serialized
 * here, but SetStatus does not touch them.
 */
using UnityEngine;
using UnityEngine.UI;


public class CardGrowthResultImageUI : MonoBehaviour
{

    [SerializeField]
    private Text beforeLevelText;

    [SerializeField]
    private Text beforeAtkText;

    [SerializeField]
    private Text beforeDefText;

	[SerializeField]
	private Text beforeChargeText;

    [SerializeField]
    private Text afterLevelText;

    [SerializeField]
    private Text afterAtkText;

    [SerializeField]
    private Text afterDefText;

    [SerializeField]
    private Text afterChargeText;

    [SerializeField]
    private Text AfterSkillText;

    [SerializeField]
    private Text AfterSumText;

    /// <summary>
    /// SetStatus never shows, hides or changes these arrow and up images, so their state is left to
    /// the Inspector or other callers.
    /// </summary>
    [SerializeField]
    private Image atkArrowImage;

    [SerializeField]
    private Image defArrowImage;

	[SerializeField]
	private Image chargeArrowImage;

    [SerializeField]
    private Image atkUpImage;

    [SerializeField]
    private Image defUpImage;

	[SerializeField]
	private Image chargeUpImage;

    [SerializeField]
    private Image skillUpImage;

    [SerializeField]
    private Image cardImage;

    /// <summary>
    /// The card face shows the after values only; cost has no before label at all.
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
    /// SetStatus does not assign this field.
    /// </summary>
    public CardStatus cardStatus;

    /// <summary>
    /// Both arguments must be non-null, and afterStatus.skill must be non-null too. The same object
    /// may be passed twice, which makes the before and after labels identical.
    /// </summary>
    public void SetStatus(CardStatus beforeStatus, CardStatus afterStatus)
    {


        beforeLevelText.text = beforeStatus.lv.ToString();
        beforeAtkText.text = beforeStatus.atk.ToString();
        beforeDefText.text = beforeStatus.def.ToString();
		beforeChargeText.text = beforeStatus.charge.ToString();

        afterLevelText.text = afterStatus.lv.ToString();
        afterAtkText.text = afterStatus.atk.ToString();
        afterDefText.text = afterStatus.def.ToString();
		afterChargeText.text = afterStatus.charge.ToString();

        // Only the after skill is shown, so a skill change is not visible as a before-and-after
        // pair.
        AfterSkillText.text = afterStatus.skill.name;
        AfterSumText.text = afterStatus.skill.sum;

        // The sprite loads from "image/" plus the after card's mainImageName. A missing resource
        // leaves the sprite null.
        cardImage.sprite = Resources.Load("image/" + afterStatus.mainImageName, typeof(Sprite)) as Sprite;

        cardCostText.text = afterStatus.cost.ToString();
        CardAtkText.text = afterStatus.atk.ToString();
        CardDefText.text = afterStatus.def.ToString();
		CardChargeText.text = afterStatus.charge.ToString();
		
    }



}
