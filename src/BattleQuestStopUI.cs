/*
 * Pause button for quests: one click pauses the battle and shows a background with quit and resume
 * buttons; resume unpauses, and quit retires from the quest before unpausing and hiding them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// クエスト用の停止ボタン
/// </summary>
public class BattleQuestStopUI : MonoBehaviour, IPointerClickHandler
{
    [Header("終了、再開ボタン")]
    [Tooltip("背景 GameObject")]
    [SerializeField]
    private GameObject bgObject;
    [SerializeField]
    [Tooltip("終了 GameObject")]
    GameObject quitObject;
    [Tooltip("再開 GameObject")]
    [SerializeField]
    GameObject playObject;

    bool isStop = false;
    BattleMain battleMain;

    void Start()
    {
        quitObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData data)
    {
        // A click always sets the stopped state rather than toggling it; leaving it goes through
        // onPlayButton or onQuitButton.
        if(data.clickCount == 1)
        {
            isStop = true;
            onPlayOrStop();
        }
    }

    /// <summary>
    /// 停止、再開制御
    /// </summary>
    void onPlayOrStop()
    {
        // BattleMain.Instance is fetched on first use, here, so it must exist by the first click.
        if (battleMain == null)
        {
            battleMain = BattleMain.Instance;
        }
        if(isStop)
        {
            bgObject.SetActive(true);
            quitObject.SetActive(true);
            playObject.SetActive(true);
        }
        else
        {
            bgObject.SetActive(false);
            quitObject.SetActive(false);
            playObject.SetActive(false);
        }
        battleMain.IActionBattleStop(isStop);
    }
	
    /// <summary>
    /// 再開ボタン押下
    /// </summary>
    public void onPlayButton()
    {
        isStop = false;
        onPlayOrStop();
    }

    /// <summary>
    /// キャンセルボタン押下
    /// </summary>
    public void onQuitButton()
    {
        // Uses the battleMain fetched by an earlier onPlayOrStop; retire is requested first, then
        // the battle is unpaused and the panels hidden.
        battleMain.IActionQuestRetire();
        isStop = false;
        onPlayOrStop();
    }
}
