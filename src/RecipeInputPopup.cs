/*
 * Popup where the player types a recipe ID; OK hands the text as typed to
 * Deckunitcontroller2.InputRecipeID and then closes, and close only dismisses it.
 */
using UnityEngine;
using UnityEngine.UI;

//レシピ入力ポップアップ
public class RecipeInputPopup : MonoBehaviour
{
    public InputField RecipeIDInput;
    public JOB_TYPE Jobtype { get; set; }
    /// <summary>
    /// Must be set before OK is pressed, because the OK handler calls it directly.
    /// </summary>
    public DeckUnitController2 Deckunitcontroller2 { get; set; }

    //OKボタン処理
    public void OnClickOKButton()
    {
        Deckunitcontroller2.InputRecipeID(RecipeIDInput.text);
        ModalWindow.SetClose(gameObject);
    }

    //閉じるボタン処理
    public void OnClickCloseButton()
    {
        ModalWindow.SetClose(gameObject);
    }
}
