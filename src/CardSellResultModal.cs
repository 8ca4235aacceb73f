using UnityEngine;
using UnityEngine.UI;

///------------------------------------------------------
/// <summary>
/// カード売却結果モーダル
/// </summary>
///------------------------------------------------------
public class CardSellResultModal : MonoBehaviour
{
	//============================================================================================
	#region フィールド変数

	////////////////////
	/// シリアライズ

	/// <summary> 閉じるボタンオブジェクト </summary>
	[SerializeField] Button btnOk = null;

	/// <summary> 獲得ゴールドテキストオブジェクト </summary>
	[SerializeField] Text txtGetGold = null;

	/// <summary> 獲得エーテルテキストオブジェクト </summary>
	[SerializeField] Text txtGetEther = null;

	#endregion

	//============================================================================================
	#region ▲公開メソッド
	
	/// <summary> 初期設定 </summary>
	public void Init(int someGold, int someEther)
	{
		// 獲得ゴールドテキスト
		txtGetGold.SetText("{0}", someGold);

		// 獲得エーテルテキスト
		txtGetEther.SetText("{0}", someEther);

		// ボタンイベント : 親のモーダルも一緒に閉じる
		btnOk.onClick.AddListener(() =>
		{
			// Closes this result modal through ModalWindow. The sell modal was already dismissed
			// by its close event right after this modal opened.
			ModalWindow.SetClose(gameObject);
		});
	}

	#endregion
}
