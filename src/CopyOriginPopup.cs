using UnityEngine;

//コピー元選択ポップアップ
public class CopyOriginPopup : MonoBehaviour
{
    /// <summary>
    /// Copy sources, filled by DeckMenuModal from index 0.
    /// </summary>
    public DeckNamePanelCopyOR[] Decknamepanel;

    //閉じるボタン処理
    public void OnClickCloseButton()
    {
        ModalWindow.SetClose(gameObject);
    }
}
