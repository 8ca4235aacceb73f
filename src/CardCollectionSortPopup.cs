/*
 * Holds the buttons, indicator images and keyword field of a card sort popup, built on PopupBase.
 * Its methods only show or hide the indicator images and set the keyword text; the buttons are
 * exposed here, but this class attaches no listeners to them. The images form three groups: five
 * count filters, six detail keys and two order directions. Each group can be set all at once from
 * one flag, or one by one from a bool list whose order matches the fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class CardCollectionSortPopup : PopupBase {

	[SerializeField]
	public Button btnFilter2Below;

	[SerializeField]
	public Button btnFilter3;

	[SerializeField]
	public Button btnFilter4;

	[SerializeField]
	public Button btnFilter5;

	[SerializeField]
	public Button btnFilter6Over;

	[SerializeField]
	public Button btnDetailId;
	[SerializeField]
	public Button btnDetailRare;
	[SerializeField]
	public Button btnDetailTime;
	[SerializeField]
	public Button btnDetailLevel;
	[SerializeField]
	public Button btnDetailAtk;
	[SerializeField]
	public Button btnDetailDef;

	[SerializeField]
	public Button btnOrderAscend; 

	[SerializeField]
	public Button btnOrderDescend;

	/// <summary>
	/// Each indicator Image is toggled through its GameObject's active state; its colour is never
	/// changed, despite the method names.
	/// </summary>
	[SerializeField]
	public Image imgFilter2Below;

	[SerializeField]
	public Image imgFilter3;

	[SerializeField]
	public Image imgFilter4;

	[SerializeField]
	public Image imgFilter5;

	[SerializeField]
	public Image imgFilter6Over;

	[SerializeField]
	public Image imgDetailId;
	[SerializeField]
	public Image imgDetailRare;
	[SerializeField]
	public Image imgDetailTime;
	[SerializeField]
	public Image imgDetailLevel;
	[SerializeField]
	public Image imgDetailAtk;
	[SerializeField]
	public Image imgDetailDef;

	[SerializeField]
	public Image imgOrderAscend;

	[SerializeField]
	public Image imgOrderDescend;

	[SerializeField]
	public Button btnClose;

	[SerializeField]
	public Button btnDecision;

	[SerializeField]
	public InputField inputFieldForKeyword;

	/// <summary>
	/// One flag drives all five filter indicators, for example to clear or to select every filter
	/// in one step.
	/// </summary>
	public void SettingFilterButtonColorAll(bool someOnOrOff)
	{
		// The expression (x ? true : false) equals x, so each line simply passes the flag through.
		imgFilter2Below.gameObject.SetActive((someOnOrOff) ? true : false);
		imgFilter3.gameObject.SetActive((someOnOrOff) ? true : false);
		imgFilter4.gameObject.SetActive((someOnOrOff) ? true : false);
		imgFilter5.gameObject.SetActive((someOnOrOff) ? true : false);
		imgFilter6Over.gameObject.SetActive((someOnOrOff) ? true : false);
	}

	/// <summary>
	/// One flag drives all six detail indicators.
	/// </summary>
	public void SettingStateButtonColorAll(bool someOnOrOff)
	{
		imgDetailId.gameObject.SetActive((someOnOrOff) ? true : false);
		imgDetailRare.gameObject.SetActive((someOnOrOff) ? true : false);
		imgDetailTime.gameObject.SetActive((someOnOrOff) ? true : false);
		imgDetailLevel.gameObject.SetActive((someOnOrOff) ? true : false);
		imgDetailAtk.gameObject.SetActive((someOnOrOff) ? true : false);
		imgDetailDef.gameObject.SetActive((someOnOrOff) ? true : false);
	}

	/// <summary>
	/// One flag drives both order indicators, so passing true shows ascending and descending
	/// together.
	/// </summary>
	public void SettingOrderButtonColorAll(bool someOnOrOff)
	{
		imgOrderAscend.gameObject.SetActive((someOnOrOff) ? true : false);
		imgOrderDescend.gameObject.SetActive((someOnOrOff) ? true : false);
	}

	/// <summary>
	/// Index 0 maps to the 2-and-below filter, indices 1 to 3 to filters 3 to 5, and index 4 to
	/// 6-and-over. The list needs at least five entries, or indexing throws
	/// ArgumentOutOfRangeException; any extra entries are ignored.
	/// </summary>
	public void SettingFilterButtonColorDataUsed(List<bool> someFilterActiveList)
	{
		imgFilter2Below.gameObject.SetActive((someFilterActiveList[0]) ? true : false);
		imgFilter3.gameObject.SetActive((someFilterActiveList[1]) ? true : false);
		imgFilter4.gameObject.SetActive((someFilterActiveList[2]) ? true : false);
		imgFilter5.gameObject.SetActive((someFilterActiveList[3]) ? true : false);
		imgFilter6Over.gameObject.SetActive((someFilterActiveList[4]) ? true : false);
	}

	/// <summary>
	/// Indices 0 to 5 map to Id, Rare, Time, Level, Atk and Def in that order, so the list needs at
	/// least six entries.
	/// </summary>
	public void SettingStateButtonColorDataUsed(List<bool> someStateActiveList)
	{
		imgDetailId.gameObject.SetActive((someStateActiveList[0]) ? true : false);
		imgDetailRare.gameObject.SetActive((someStateActiveList[1]) ? true : false);
		imgDetailTime.gameObject.SetActive((someStateActiveList[2]) ? true : false);
		imgDetailLevel.gameObject.SetActive((someStateActiveList[3]) ? true : false);
		imgDetailAtk.gameObject.SetActive((someStateActiveList[4]) ? true : false);
		imgDetailDef.gameObject.SetActive((someStateActiveList[5]) ? true : false);
	}

	/// <summary>
	/// Index 0 is ascending and index 1 is descending, and no check stops both from being shown.
	/// </summary>
	public void SettingOrderButtonColorDataUsed(List<bool> someOrderActiveList)
	{
		imgOrderAscend.gameObject.SetActive((someOrderActiveList[0]) ? true : false);
		imgOrderDescend.gameObject.SetActive((someOrderActiveList[1]) ? true : false);
	}
	/// <summary>
	/// Writes the keyword straight into the input field, replacing whatever text it held.
	/// </summary>
	public void SettingKeyword(string someKeyword)
	{
		inputFieldForKeyword.text = someKeyword;
	}
}
