/*
 * Holds a matching screen's guide text and cancel button; SettingBtnCancelEvent clears earlier
 * script-added click handlers, then binds the given action, so repeated calls do not stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2Matching : MonoBehaviour
{
    public Text txtGuide;
    public Button btnCancel;

    //============================================================ 公開関数 START

    public void SettingBtnCancelEvent(System.Action someBtnEvent)
    {
        btnCancel.onClick.RemoveAllListeners();
        btnCancel.onClick.AddListener(() => someBtnEvent());
    }

    //============================================================ 公開関数 END
}
