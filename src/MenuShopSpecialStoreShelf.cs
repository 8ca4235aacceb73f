/*
 * Defines MenuOptionDialogBase, which holds one dialog GameObject, and MenuShopSpecialStoreShelf,
 * which holds a banner Image, an advertisement Text, a parent for scroll items and three
 * UnityEvents. Event_Down, Event_Up and Event_Drag each invoke their matching event when it is
 * set. Whatever calls these methods thereby forwards press, release and drag to the listeners
 * attached to each event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Events = UnityEngine.Events;

public class MenuOptionDialogBase : MonoBehaviour
{
    public GameObject mObjDialog; //プレファブ Component
}
/// <summary>
/// プレファブ MenuShopSpecialStoreShelf
/// </summary>
public class MenuShopSpecialStoreShelf : MonoBehaviour
{
    [SerializeField]
    public Image mImgBanner;     //バナー
    [SerializeField]
    public Text mTxtAdvertisement;  //アドバタイジング
    [SerializeField]
    public GameObject mScrollItemParent; //プレファブ MenuShopSpecialScrollItem

    // ページェンスクロールビュー用スクリプト
    [SerializeField]
    public Events.UnityEvent mEventDown;
    [SerializeField]
    public Events.UnityEvent mEventUp;
    [SerializeField]
    public Events.UnityEvent mEventDrag;

    //押し検出
    public void Event_Down()
    {
        // A null event is skipped instead of raising NullReferenceException, and the same check
        // guards the other two methods.
        if (mEventDown != null)
        {
            mEventDown.Invoke();    // イベント発火      
        }
    }
    //放し検出
    public void Event_Up()
    {
        if (mEventUp != null)
        {
            mEventUp.Invoke();    // イベント発火      
        }
    }

    //ドラッグ検出
    public void Event_Drag()
    {
        if (mEventDrag != null)
        {
            mEventDrag.Invoke();    // イベント発火      
        }
    }
}
