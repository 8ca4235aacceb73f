/*
 * Shows skill text in a rich-text label whose height follows its content. When isBattleSkills is
 * set, it also runs a short-lived stack of used-skill labels. AddSkill only queues a colored name.
 * Each Update clones the hidden baseImage for every queued name, stacks the clones downward, and
 * removes the oldest clone every BATTLE_SKILL_TIME seconds while the rest slide up. Start creates
 * both lists only in that mode, so AddSkill needs isBattleSkills set and Start already run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// チームスキル表示
/// </summary>
public class BattleSkillTextUI : MonoBehaviour {

	/// <summary>
	/// Seconds each stacked label stays before the oldest is removed; a fresh timer starts from
	/// this value when labels first appear.
	/// </summary>
	private const float BATTLE_SKILL_TIME = 4.0f;

	// Datas
	[SerializeField]
	private Image baseImage;
	[SerializeField]
	private Text skillText;
	
	[SerializeField, Tooltip("右側の使用されたスキル表示")]
	private bool isBattleSkills = false;

	// Vars
	private List<string> battleSkillStringList;
	private List<GameObject> skillTextObjectList;
	private float battleSkillTime;
	private int battleSkillNum = -1;

	/// <summary>
	/// スキルカード表示
	/// </summary>
	public void SetSkillCard( BattleMain.BattleCard card  ) {
		string text = string.Empty;
		// Number of entries, capped at 8, used to decide whether a blank-line separator still
		// follows; e.g. 2 skills and 1 effect skill give 3, so separators follow entries 1 and 2
		// but not entry 3.
		int cardSkills = Mathf.Min( card.skillList.Count + card.effectSkillList.Count, 8 );
		int count = 0;

		text += string.Format( "<color=#{0}>{1}</color>", "ffff88", card.name );
		if( cardSkills > 0 ) {
			text += System.Environment.NewLine;
		}

		// スキル名記載
		foreach( Skill skill in card.skillList ) {
			text += string.Format("<color=#{0}>{1}</color>", Skill.GetColorCode( skill.effect ), skill.name );
			text += System.Environment.NewLine;

			text += string.Format ("<color=#{0}>{1}</color>", "aaaaaa", skill.sum);
			count++;
			if( count < cardSkills ) {
				text += System.Environment.NewLine;
				text += System.Environment.NewLine;
			}
		}

		// エフェクトスキル
		foreach( var skill in  card.effectSkillList ) {
			text += string.Format( "<color=#{0}>{1}</color>", Skill.GetColorCode( skill.effect ), skill.name );
			text += System.Environment.NewLine;

			var detailString = skill.effSum;
			// The placeholders <P1> and <P2> in the effect summary are replaced by the skill's own
			// parameter values.
			detailString = detailString.Replace("<P1>",skill.EffP1.ToString());
			detailString = detailString.Replace("<P2>",skill.EffP2.ToString());
			text += "<color=#" + "aaaaaa" + ">";
			text += detailString;
			text += "</color>";

			count++;
			if( count < cardSkills ) {
				text += System.Environment.NewLine;
				text += System.Environment.NewLine;
			}
		}

		skillText.text = text;

		if( text.Length > 0 ) {
			// preferredHeight reflects the text just assigned, so the label takes that height and
			// the background gets 12 more as padding.
			float height = skillText.preferredHeight;
			skillText.rectTransform.sizeDelta = new Vector2( skillText.rectTransform.sizeDelta.x, height );
			baseImage.rectTransform.sizeDelta = new Vector2( baseImage.rectTransform.sizeDelta.x, height + 12 );
		}
		else {
			baseImage.rectTransform.sizeDelta = new Vector2( baseImage.rectTransform.sizeDelta.x, 0 );
		}

	}

	/// <summary>
	/// SPアタック表示
	/// </summary>
	public void SetSPAttack( SPAttack sp) {
		string text = string.Empty;

		text += sp.name;
		text += System.Environment.NewLine;

		text += sp.sum;

		skillText.text = text;

		if( text.Length > 0 ) {
			float height = skillText.preferredHeight;
			skillText.rectTransform.sizeDelta = new Vector2( skillText.rectTransform.sizeDelta.x, height );
			baseImage.rectTransform.sizeDelta = new Vector2( baseImage.rectTransform.sizeDelta.x, height + 12 );
		}
		else {
			baseImage.rectTransform.sizeDelta = new Vector2( baseImage.rectTransform.sizeDelta.x, 0 );
		}
	}

	/// <summary>
	/// スキル追加表示
	/// </summary>
	public void AddSkill( Skill skill ) {
		string text = string.Format( "<color=#{0}>{1}</color>", Skill.GetColorCode( skill.effect ), skill.name );
		battleSkillStringList.Add( text );
	}

	private void BattleSkillTextStart() {
		baseImage.gameObject.SetActive( false );

		skillTextObjectList = new List<GameObject>();
		battleSkillStringList = new List<string>();
	}

	private void BattleSkillTextUpdate() {
		bool isDelete = false;
		battleSkillNum = skillTextObjectList.Count;

		// More than five labels shown and queued forces the timer to zero, so the oldest goes this
		// frame; e.g. with 4 shown and 2 queued, one is removed, the timer restarts at 4 seconds,
		// and the two new labels bring the stack to 5.
		if( 5 < skillTextObjectList.Count + battleSkillStringList.Count ) {
			battleSkillTime = 0;
		}
		battleSkillTime -= Time.deltaTime;
		if( battleSkillTime <= 0 ) {
			if( battleSkillNum > 0 ) {
				battleSkillNum--;
				isDelete = true;

				if( 0 < battleSkillStringList.Count + battleSkillNum  ) {
					battleSkillTime += BATTLE_SKILL_TIME;
				}
				else {
					battleSkillTime = 0;
				}
			}
			else {
				// With nothing on screen, a non-empty queue starts a full timer, so the first
				// labels get the whole display time.
				if( 0 < battleSkillStringList.Count  ) {
					battleSkillTime = BATTLE_SKILL_TIME;
				}
				else {
					battleSkillTime = 0;
				}
			}
		}

		// Layout is redone only when a label leaves or new ones arrive.
		if (!isDelete && battleSkillStringList.Count == 0) {
			return;
		}

		float basePointY = 0;
		float interval = 12.0f;

		if( isDelete ) {
			GameObject deleteObject = skillTextObjectList[ 0 ];
			skillTextObjectList.RemoveAt( 0 );
			Destroy( deleteObject );
		}

		// Surviving labels are restacked from y 0 downward, each taking its height plus a 12-unit
		// gap. Running tweens are cleared first so an older slide cannot fight the new target.
		// After a removal the labels slide over 0.2 seconds at the battle time scale; otherwise
		// they snap into place.
		foreach( GameObject go in skillTextObjectList ) {
			var rect = go.GetComponent< RectTransform >();
			var tweens = Go.tweensWithTarget( rect );
			if( tweens != null ) {
				foreach( var item in tweens ) {
		            item.destroy();
		        }
			}
			
			if( isDelete ) {
				var moveTo = rect.localPositionTo( 0.2f, 
					new Vector3( rect.localPosition.x, basePointY )
					);
				moveTo.timeScale = BattleWait.timeScale;
			}
			else {
				rect.localPosition =new Vector3( rect.localPosition.x, basePointY );
			}
			basePointY -= rect.sizeDelta.y;
			basePointY -= interval;
		}

		foreach( string str in battleSkillStringList ) {
			// The template was deactivated in Start, so each clone must be activated; queued
			// labels continue below the restacked ones.
			GameObject addObject = (GameObject)Instantiate( baseImage.gameObject );
			addObject.SetActive( true );
			RectTransform rect = addObject.GetComponent< RectTransform >();
			rect.SetParent( transform, false );

			skillTextObjectList.Add( addObject );


			Text addText = null;
			Image addImage = addObject.GetComponent< Image >();
			// addText ends up as the last child's Text component; if that child has none, the
			// clone keeps the template's size.
			foreach( Transform t in addObject.transform ) {
				addText = t.GetComponent< Text >();
			}
			if(addText) {
				// The padding is half the font size on each axis; e.g. font size 24 adds 12 to the
				// background's width and height.
				float imageScale = addText.fontSize * 0.5f;
				addText.text = str;
				float height = addText.preferredHeight;
				float width = addText.preferredWidth;
				addText.rectTransform.sizeDelta = new Vector2( width, height );
				addImage.rectTransform.sizeDelta = new Vector2( width + imageScale, height + imageScale );
			}
			rect.localPosition = new Vector3( rect.localPosition.x, basePointY );
			basePointY -= rect.sizeDelta.y;
			basePointY -= interval;
		}

		// A new list empties the queue, so each name is placed only once.
		battleSkillStringList = new List<string>();
	}

	// ---------------------- Unityイベント -------------------

	private void Start() {
		if(isBattleSkills) {
			BattleSkillTextStart();
		}
	}

	private void Update() {
		if(isBattleSkills) {
			BattleSkillTextUpdate();
		}
	}

}
