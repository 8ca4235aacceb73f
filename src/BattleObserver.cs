/*
 * Plays a scripted battle sequence: orders loaded by name from the "csv" asset bundle are stepped
 * through by Run, driving texts, images, SP and waits on the battle UI canvas. Each Run call keeps
 * executing orders until it meets a wait, an unfinished text, or a pending card-put or SP-use
 * event. Those events are released from outside through EventPutCard and EventUseSP. While
 * observing, the battle code can ask isEventPutCard, getEventPutPosition and isEventUseSP which
 * card, slot and SP the script expects. Initialize must run before Run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One scripted order; which of arg1, str and arrayInt are read depends on order, as Run's switch
/// shows.
/// </summary>
[System.Serializable]
public class BattleObserverData
{
    public BATTLE_ORDER order;          // オーダー
    public int arg1;                    // 引数1
    public string str;
    public int[] arrayInt;              // オーダー引数
}

public class CSVBattleObserverData : ScriptableObject
{
    public List<BattleObserverData> observerData;
}


/// <summary>
/// バトルオブザーバークラス
/// </summary>
public class BattleObserver
{
    private BattleUICanvas battleUI;

    // 進行ステップカウンタ
    private int listStep;
    public bool isObserve { get; private set; }
    public bool isStop { get; private set; }        // 外部へ停止コールを行う必要のあるフラグ

    public bool isExit { get; private set; }
    private bool isText;

    /// <summary>
    /// Remaining hold from a WAIT order, in the same units as the deltaTime passed to Run.
    /// </summary>
    private float waitTime;

    /// <summary>
    /// 0 means no card put is awaited; a nonzero value blocks Run until EventPutCard receives the
    /// card with that index.
    /// </summary>
    private int putIndex;       // 次に出すカードのindex
    private int putPosition;    // 次に出すカードの配置

    /// <summary>
    /// 0 means no SP use is awaited; a nonzero value blocks Run until EventUseSP gets the SP attack
    /// with that spId.
    /// </summary>
    private int spId;           // sp発動アイコンpress

    private List<BattleObserverData> observerDataList;

    /// <summary>
    /// オーダーデータROM
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static List<BattleObserverData> LoadObserverDataList(string name)
    {
        CSVBattleObserverData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVBattleObserverData>("csv", name);
        return data.observerData;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="script"></param>
    public void Initialize(BattleMain script, string name)
    {
        battleUI = script.BattleUICanvas;
        observerDataList = LoadObserverDataList(name);
        // Starts from the first order, and observing makes the isEvent checks restrict input to
        // what the script expects.
        listStep = 0;
        isObserve = true;
    }

    /// <summary>
    /// オブザーバー動作
    /// </summary>
    /// <param name="deltaTime"></param>
    public void Run(float deltaTime)
    {
        if (!isObserve)
        {
            return;
        }

        if(isExit)
        {
            return;
        }
        
        // Orders run back to back within one call, so consecutive image, SP or stop orders all
        // take effect in the same frame.
        while(!isExit)
        {
            // Past the last order nothing more runs; observing stays on unless an EXIT order was
            // reached.
            if(observerDataList.Count <= listStep)
            {
                return;
            }

            // ホールド
            if(waitTime > 0)
            {
                // A WAIT hold drains only here, one deltaTime per call; e.g. WAIT 2 with 0.5 per
                // call blocks four calls and the next order runs on the fifth.
                waitTime -= deltaTime;
                break;
            }

            // 完了待ち
            if(isText || putIndex > 0 || spId > 0)
            {
                break;
            }

            // 実行
            BattleObserverData data = observerDataList[listStep];
            // The step advances before the order runs, so an order that starts a wait is not run
            // again when the wait ends.
            listStep++;

            switch(data.order)
            {
            case BATTLE_ORDER.STOP:
                // 停止
                isStop = data.arg1 > 0;
                break;
            case BATTLE_ORDER.WAIT:
                // 待ち時間
                waitTime = data.arg1;
                break;
            case BATTLE_ORDER.TEXT:
                // テキスト
                isText = true;
                battleUI.UIText(data.str, data.arg1, () => {
                    isText = false;
                });
                break;
            case BATTLE_ORDER.IMAGE_ADD:
                // 画像追加
                {
                    // arrayInt must hold at least four values here: x, y, width, height.
                    Vector2 position = new Vector2(data.arrayInt[0], data.arrayInt[1]);
                    Vector2 size = new Vector2(data.arrayInt[2], data.arrayInt[3]);
                    battleUI.UIImageAdd(data.arg1, data.str, position, size);
                }
                break;
            case BATTLE_ORDER.IMAGE_DEL:
                // 画像削除
                battleUI.UIImageDel(data.arg1);
                break;
            case BATTLE_ORDER.IMAGE_MOV:
                // 画像移動
                {
                    // The duration is parsed from str with the invariant culture; text that is not a
                    // number throws here.
                    float time = float.Parse(data.str, System.Globalization.CultureInfo.InvariantCulture);
                    // Only the first two arrayInt values, the target x and y, are read.
                    Vector2 position = new Vector2(data.arrayInt[0], data.arrayInt[1]);
                    battleUI.UIImageMov(data.arg1, time, position);
                }
                break;
            case BATTLE_ORDER.SET_SP:
                // set SP
                BattleInstance.Instance.SetPlayerSP(data.arg1);
                BattleInstance.Instance.ActRun(1f);
                break;
            case BATTLE_ORDER.EVENT_PUT:
                putIndex = data.arg1;
                // str must hold an integer position; int.Parse throws otherwise.
                putPosition = int.Parse(data.str);
                break;
            case BATTLE_ORDER.EVENT_SP:
                spId = data.arg1;
                break;
            case BATTLE_ORDER.EXIT:
                // After EXIT, Run returns at once and the isEvent checks allow any card or SP.
                isObserve = false;
                isExit = true;
                break;
            default:
                break;
            }
        }
    }

    /// <summary>
    /// While observing, only the card whose index equals the awaited putIndex passes; otherwise
    /// every card is allowed.
    /// </summary>
    public bool isEventPutCard(BattleMain.BattleCard battleCard)
    {
        if(isObserve)
        {
            return (putIndex == battleCard.index);
        }
        return true;
    }

    /// <summary>
    /// Outside observing the default position 1 is returned.
    /// </summary>
    public int getEventPutPosition()
    {
        if (isObserve)
        {
            return putPosition;
        }
        return 1;
    }

    public bool isEventUseSP(SPAttack sp)
    {
        if(isObserve)
        {
            return (spId == sp.spId);
        }
        return true;
    }

    /// <summary>
    /// Clearing putIndex releases Run's wait, and ActRun(1f) resumes the battle action.
    /// </summary>
    public void EventPutCard(BattleMain.BattleCard battleCard)
    {
        if(isObserve && isEventPutCard(battleCard))
        {
            putIndex = 0;
            BattleInstance.Instance.ActRun(1f);
        }
    }

    /// <summary>
    /// Same release as EventPutCard, for the awaited SP attack.
    /// </summary>
    public void EventUseSP(SPAttack sp)
    {
        if(isObserve && isEventUseSP(sp))
        {
            spId = 0;
            BattleInstance.Instance.ActRun(1f);
        }
    }

}
