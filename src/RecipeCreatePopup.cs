/*
 * Popup that shows an issued recipe ID in RecipeID; its close button closes it through
 * ModalWindow.
 */
using UnityEngine;
using UnityEngine.UI;

//レシピ発行ポップアップ
public class RecipeCreatePopup : MonoBehaviour
{
    public Text RecipeID;

    //閉じるボタン処理
    public void OnClickCloseButton()
    {
        ModalWindow.SetClose(gameObject);
    }
}
