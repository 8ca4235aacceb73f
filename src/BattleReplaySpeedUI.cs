/*
 * Replay speed button: each single click cycles the speed 1x, 2x, 3x and back to 1x, shows the
 * matching sprite and passes the speed to BattleMain.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// リプレイ専用速度変更UI
/// </summary>
public class BattleReplaySpeedUI : MonoBehaviour, IPointerClickHandler
{
    [Header("スピード表示")]
    [SerializeField]
    [Tooltip("1倍速 Sprite")]
    Sprite x1Sprite;
    [SerializeField]
    [Tooltip("2倍速 Sprite")]
    Sprite x2Sprite;
    [Tooltip("3倍速 Sprite")]
    [SerializeField]
    Sprite x3Sprite;

    Image buttonImage;

    float replaySpeed = 1f;     // リプレイ再生スピード
    BattleMain battleMain;

    /// <summary>
    /// クリック時動作
    /// </summary>
    /// <param name="data"></param>
    public void OnPointerClick(PointerEventData data)
    {
        if(data.clickCount == 1)
        {
            // The Image and BattleMain are looked up lazily on the first click.
            if(buttonImage == null)
            {
                buttonImage = GetComponent<Image>();
            }
            if(battleMain == null)
            {
                battleMain = BattleMain.Instance;
            }

            // Exact float comparison holds because replaySpeed is only ever set to the literals 1,
            // 2 or 3; any other value falls back to 1.
            if (replaySpeed == 1f)
            {
                replaySpeed = 2f;
                buttonImage.sprite = x2Sprite;
            }
            else if (replaySpeed == 2f)
            {
                replaySpeed = 3f;
                buttonImage.sprite = x3Sprite;
            }
            else
            {
                replaySpeed = 1f;
                buttonImage.sprite = x1Sprite;
            }

            battleMain.IActionReplaySpeed(replaySpeed);
        }
    }
}
