/*
 * Handles the title menu buttons, each of which opens a modal. The cache button, after
 * confirmation, clears both Unity's cache and CachedWWWLoader's. The inquiry button, after
 * confirmation, opens an external contact page. The news button opens a web view built from the
 * webViewModal prefab, whose close callback closes the view and then the modal.
 */
using UnityEngine;

public class TitleMenuModal : MonoBehaviour {

	[SerializeField, Tooltip("prefab"), Header("お知らせ")]
	private GameObject webViewModal;

	public void OnClickCashClear()
	{
		ModalWindow.ModalOkCancel("キャッシュクリア確認", "キャッシュをクリアすると\n動作が軽くなることがあります。\nプレイデータは消えません。\n再ダウンロードにお時間がかかる場合が\nございます。\nよろしいですか？", () => {
			Caching.CleanCache();
			CachedWWWLoader.ClearCache();
			ModalWindow.ModalOk("キャッシュクリア完了", "キャッシュを削除しました", null);
		});
	}


	public void OnClickInquiry()
	{
		ModalWindow.ModalOkCancel ("お問い合わせ", "お問い合わせのページを起動します。\nよろしいですか？\n※外部ページを表示します", () => {
			Application.OpenURL(Config.CONTACT());
		});
	}

	public void OnClickNews () {
		var modal = ModalWindow.ModalObject(webViewModal, "Modal BG", "Modal Main");
		modal.GetComponent<WebviewModal>().Init("お知らせ", Config.INFO, () => {
			modal.GetComponent<WebviewModal>().Close();
			ModalWindow.SetClose(modal);
		}, 578, 720, 0, -50);
	}
}
