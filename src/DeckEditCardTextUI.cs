/*
 * Writes a card's name in one colour and its skill names in their effect colours, space-separated
 * on a second line, into a text label. It then shrinks the label to fit the text and sizes the
 * background image a little larger around it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckEditCardTextUI : MonoBehaviour
{
	
	[SerializeField]
	private Image baseImage;
	[SerializeField]
	private Text cardText;

	/// <summary>
	/// カードのステータスにボタンを設置する処理
	/// </summary>
	/// <param name="card">カードのステータス</param>
	public void SetCard(CardStatus card)
	{
		string setFix = string.Empty;
		
		int skillMaxNum = card.skillList.Count;
		int skillcount = 0;
		
		setFix += string.Format("<color=#ffff88>{0}</color>", card.name);
		
		if(skillMaxNum > 0)
		{
			setFix += System.Environment.NewLine;
		}
		
		foreach (Skill skill in card.skillList){
			setFix += string.Format("<color=#{0}>{1}</color>", Skill.GetColorCode(skill.effect), skill.name);
			
			skillcount++;
			if(skillMaxNum > skillcount)
			{
				setFix += " ";
			}
		}

		// The label first takes this component's size, so the preferred size read below is
		// measured from that box.
		cardText.rectTransform.sizeDelta = this.GetComponent<RectTransform>().sizeDelta;//箱のボタンUIの大きさを返す
		cardText.text = setFix;
		
		float t = cardText.fontSize * 0.5f;//フォントサイズ
		float h = cardText.preferredHeight;
		float w = cardText.preferredWidth;

		cardText.rectTransform.sizeDelta = new Vector2(w + 1, h + 1);
		// The background grows by half the font size in each direction; for example, font size 20
		// and text 100 x 30 give a label of 101 x 31 and a background of 110 x 40.
		baseImage.rectTransform.sizeDelta = new Vector2(w + t, h + t);
	}
}
