/*
 * Runs a mission button that stays non-interactable until mission data arrives, shows a badge with
 * the cleared-mission count, and opens the mission window on click. Init must run first: it
 * fetches the Button, disables it and keeps the close callback. UpdateMission stores the list,
 * enables the button and sets the badge. OnClickThisButton builds the popup through ModalWindow
 * and passes this component and the callback to MissionWindow.
 */
using System.Collections.Generic;
using System.Linq;
using UPersi;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class MissionButton : MonoBehaviour
{
    [SerializeField]
    Button m_button;

    [SerializeField]
    GameObject ClearMissionPanel;

    [SerializeField]
    NumberUI ClearMissionNumber;

    [SerializeField]
    GameObject MissonPopUp;

    List<UserMissionData> m_missionData;

    System.Action m_onCloseMisionWindow;


    public List<UserMissionData> MissionData { get { return m_missionData; } }


    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(System.Action onCloseMissionWindow = null)
    {
        // Replaces any serialized reference with this object's own Button, which RequireComponent
        // guarantees.
        m_button = GetComponent<Button>();
        m_button.interactable = false;
        m_onCloseMisionWindow = onCloseMissionWindow;

        ClearMissionPanel.SetActive(false);
    }

    /// <summary>
    /// ミッションデータの更新
    /// </summary>
    /// <param name="missionData"></param>
    public void UpdateMission(List<UserMissionData> missionData, int missionClearedNum)
    {
        m_missionData = missionData;

        m_button.interactable = true;
        // A zero or negative count hides the badge.
        if(missionClearedNum > 0)
        {
            ClearMissionPanel.SetActive(true);
            // Caps the badge at two digits, so 150 cleared shows 99.
            ClearMissionNumber.Number = Mathf.Min(missionClearedNum, 99);
        }
        else
        {
            ClearMissionPanel.SetActive(false);
        }
    }

    /// <summary>
    /// ミッションボタンクリック
    /// </summary>
    public void OnClickThisButton()
    {
        GameObject go = ModalWindow.ModalObject( MissonPopUp, "MissionWindow", "MissionListBG", "CloseButton", null);
        go.GetComponent<MissionWindow>().Initialize( this, m_onCloseMisionWindow );
    }
}
