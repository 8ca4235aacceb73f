/*
 * Replay pause toggle: each single click flips between playing and stopped, swaps the button
 * sprite, shows the quit button only while stopped, and passes the state to BattleMain.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// リプレイ用の停止ボタン
/// </summary>
public class BattleReplayStopUI : MonoBehaviour, IPointerClickHandler
{
    [Header("停止、再生 表示")]
    [SerializeField]
    [Tooltip("停止 Sprite")]
    Sprite stopSprite;
    [SerializeField]
    [Tooltip("再生 Sprite")]
    Sprite playSprite;

    [Header("終了ボタン")]
    [SerializeField]
    [Tooltip("GameObject")]
    GameObject quitObject;

    bool isStop = false;
    Image buttonImage;
    BattleMain battleMain;

    void Start()
    {
        quitObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData data)
    {
        if(data.clickCount == 1)
        {
            isStop = isStop ^ true;
            onPlayOrStop();
        }
    }

    /// <summary>
    /// 停止、再開制御
    /// </summary>
    void onPlayOrStop()
    {
        if (buttonImage == null)
        {
            buttonImage = GetComponent<Image>();
        }
        if (battleMain == null)
        {
            battleMain = BattleMain.Instance;
        }
        if(isStop)
        {
            // While stopped the button shows the play sprite, offering to resume.
            buttonImage.sprite = playSprite;
            quitObject.SetActive(true);
        }
        else
        {
            buttonImage.sprite = stopSprite;
            quitObject.SetActive(false);
        }
        battleMain.IActionBattleStop(isStop);
    }
	
    /// <summary>
    /// キャンセルボタン押下
    /// </summary>
    public void onQuitButton()
    {
        // Relies on battleMain set by an earlier onPlayOrStop; after quitting, the state is reset
        // to playing, the quit button hidden and the battle unpaused.
        battleMain.IActionReplayQuit();
        isStop = false;
        onPlayOrStop();
    }
}
