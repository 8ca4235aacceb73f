/*
 * Runs the popup shown when LP is short. Init stores two callbacks and fills the texts, and the
 * buttons wired in Awake route to them. OK spends a gem through the pnt1220 request when the paid
 * plus free balance is above zero. Otherwise OK runs the OK callback and shows an out-of-gems
 * modal, and No only runs the close callback.
 */
using System.Collections.Generic;
using UnityEngine;
using PrideTor;
using UnityEngine.UI;
using System;

public class NoLpAlertPopUp : MonoBehaviour
{
    [SerializeField]
    private Text msgTxt;
    
    [SerializeField]
    private Text titleTxt;
    
    [SerializeField]
    private Button okBtn;
    
    [SerializeField]
    private Button noBtn;
    
    private System.Action closeBtnCallBack;
    
    private System.Action okBtnCallBack;

    void Awake()
    {
        // The listeners read the callback fields at click time, so Init may run before or after
        // Awake.
        okBtn.onClick.AddListener(this.PushOkBtn);
        noBtn.onClick.AddListener(this.PushNoBtn);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="OkCallBack">Ok callback</param>
    /// <param name="closeCallBack">Close callback</param>
    public void Init(System.Action OkCallBack,System.Action closeCallBack)
    {
        this.okBtnCallBack = OkCallBack;
        this.closeBtnCallBack = closeCallBack;

        this.titleTxt.text = "行動値不足";
        this.msgTxt.text = "LPが不足しています\n\n" +
                           "ジェムを1つ消費して\n" +
                           "全回復できます\n\n" +
                           "回復しますか？";
    }

    //Okボタンを押した時
    void PushOkBtn()
    {
        //ジェムが足りる場合はジェムを消費してLPを全回復させる
        //ジェムが足りていない場合はモーダルを出す
        if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free > 0)
        {
            // The OK callback is not run here; it runs only from the request's success handler, so
            // whatever it does, such as closing the popup, waits for the request to succeed.
            ConnectPnt1220();
        }
        else
        {
            if (this.okBtnCallBack != null)
            {
                // Without gems the OK callback still runs before the notice, so the caller's
                // cleanup happens on both paths.
                this.okBtnCallBack();
            }
            ModalWindow.ModalOk("ジェムが足りません", "回復までしばらく\nお時間がかかります", null);
        }


    }

    //Noボタンを押した時
    void PushNoBtn()
    {
        if (this.closeBtnCallBack != null)
        {
            this.closeBtnCallBack();
        }
    }

    //ジェムを消費してLPを回復させるAPI
    void ConnectPnt1220()
    {
        Debug.Log("pnt1220 Done!");

        // The request carries the session value read from encrypted prefs, the user and login IDs
        // and the QID_OR counter, all wrapped under a node_param key.
        Dictionary<string, object> node_param = new Dictionary<string, object>() { 
            { "code", "pnt1220" },
            { "sid", EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey) },
            { "guid", SingletonMonoBehaviour<UserData>.Instance.UserID },
            { "lid", SingletonMonoBehaviour<UserData>.Instance.LoginID },
            { "qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR }
        };

        Dictionary<string, object> parameter = new Dictionary<string, object>() {
            { "node_param", node_param }
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect(
            ConnectionCode.pnt1220, 
            parameter, 
            (string Success) =>
            {
                // QID_OR is advanced only after success, so the next request sends the following
                // value; the header is then redrawn from Nodehead.
                SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
                SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
                if (this.okBtnCallBack != null)
                {
                    this.okBtnCallBack();
                }
                ModalWindow.ModalOk("行動値回復", "LPが全回復しました", null);
            },
            true);
    }
}
