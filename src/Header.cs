/*
 * Fills the header from a NodeHead: the user's name, LP as current/max, gold, and crystal shown as
 * paid plus free.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面上部のヘッダー (プレイヤー名、行動力、ゴールド、クリスタル、タイトル)
/// </summary>
public class Header : SingletonMonoBehaviour<Header>
{
	[SerializeField] private Text txtName;
	[SerializeField] private Text txtLp;
	[SerializeField] private Text txtGold;
	[SerializeField] private Text txtCrystal;
	[SerializeField] private Text txtTitle;

	public void Initalize(NodeHead data, string titletext)
	{
		txtName.SetText(SingletonMonoBehaviour<UserData>.Instance.UserName);
		// A null or empty title keeps the title already shown.
		if (!string.IsNullOrEmpty(titletext)) {
			txtTitle.SetText(titletext);
		}
		txtLp.SetText("{0}/{1}", data.action_point, data.action_point_max);
		txtGold.SetText(data.gold);
		txtCrystal.SetText(data.crystal + data.crystal_free);
	}

	public void SettingTitleView(string title)
	{
		txtTitle.SetText(title);
	}
}
