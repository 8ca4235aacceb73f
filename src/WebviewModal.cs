/*
 * Shows a title and URL as text, then sizes and positions the frame RectTransform before
 * activating it. The close button runs the caller's action, and Close only hides the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Webページを表示するモーダル。ページは width x height の枠に (x, y) ずらして表示する
/// </summary>
public class WebviewModal : MonoBehaviour {

	public Text txtTitle;
	public Text txtUrl;
	public Button btnClose;
	public RectTransform webviewFrame;

	public void Init(string someTitle, string someUrl, Action someCloseAction, int width, int height, int x, int y) {

		txtTitle.SetText (someTitle);
		txtUrl.SetText (someUrl);
		webviewFrame.sizeDelta = new Vector2(width, height);
		webviewFrame.anchoredPosition = new Vector2(x, y);
		webviewFrame.gameObject.SetActive(true);

		// Each Init adds another listener, so reusing the modal makes one click run every close
		// action given so far.
		btnClose.onClick.AddListener(() => {
			someCloseAction.Invoke();
		});
	}

	/// <summary>
	/// ページの表示を閉じる
	/// </summary>
	public void Close() {
		webviewFrame.gameObject.SetActive(false);
	}
}
