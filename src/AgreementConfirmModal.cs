using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 利用規約の確認モーダル。規約のページ (Config.RULE) を枠の中に表示する
/// </summary>
public class AgreementConfirmModal : MonoBehaviour {

	public Text txtTitle;
	public Text txtMain;
	public Button btnCancel;
	public Button btnOk;
	public Text txtRuleUrl;
	public RectTransform ruleFrame;

	/// <summary>
	/// width and height size the rule frame; x and y are its anchored position.
	/// </summary>
	public void Init(string someTitle,
	                 string someMain,
	                 string someCancel,
	                 string someOk,
	                 Action someCancelAction,
	                 Action someOkAction,
	                 int width, int height, int x, int y) {

		txtTitle.SetText (someTitle);
		txtMain.SetText (someMain);
		btnCancel.GetComponentInChildren<Text>().SetText (someCancel);
		btnOk.GetComponentInChildren<Text>().SetText (someOk);
		txtRuleUrl.SetText (Config.RULE());
		ruleFrame.sizeDelta = new Vector2(width, height);
		ruleFrame.anchoredPosition = new Vector2(x, y);

		// The actions are invoked directly on click, so both must be non-null.
		btnCancel.onClick.AddListener(() => {
			someCancelAction.Invoke();
		});

		btnOk.onClick.AddListener(() => {
			someOkAction.Invoke();
		});
	}

	public void Close() {
		// Only the rule frame is hidden; the modal's own object stays as it is.
		ruleFrame.gameObject.SetActive(false);
	}
}
