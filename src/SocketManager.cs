/*
 * Runs a multi-step socket login on a singleton that persists across scenes. ConnectDone or
 * ReConnectDone reset the step flags, read the stored session id and send a wsc1210 request
 * through NetworkManager. A result of 1 supplies the socket url and a pass, and SocketAwake waits
 * for the SocketController component to reach ModeState.TallyHo before connecting. On connect
 * png2110 is emitted with the pass, the first png3110 reply triggers wsc2110, and the first
 * wsc3110 reply without an error marker triggers a wsc1220 request. When that request returns 1,
 * the wsc3110 handler is removed, Reboot is set and the caller's callback runs once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PrideTor;

public class SocketManager : SingletonMonoBehaviour<SocketManager>
{

    public SocketIO.SocketIOComponent socket;

    /// <summary>
    /// Makes repeated png3110 events send wsc2110 only once per login attempt.
    /// </summary>
    bool _ConnectStart = false;
    /// <summary>
    /// Makes repeated wsc3110 events start the wsc1220 request only once per attempt.
    /// </summary>
    bool _wsc1220Send = false;

    /// <summary>
    /// Set true only after wsc1220 returns 1; ReConnectDone clears it.
    /// </summary>
    public bool Reboot = false;
    /// <summary>
    /// True from the png2110 emit until a png3110 reply arrives, so it marks a handshake reply
    /// still pending.
    /// </summary>
    public bool _ConectCheck = false;

    /// <summary>
    /// Payload for both png2110 and wsc2110; it holds only the pass from the latest wsc1210 reply.
    /// </summary>
    Dictionary<string, string> Send = new Dictionary<string, string>();

    /// <summary>
    /// Callback that runs once after wsc1220 succeeds and is then cleared.
    /// </summary>
    System.Action wsc1220EndAction;

    void Awake()
    {
        // A duplicate removes only its own component, so the first instance is the one kept across
        // scene loads.
        if (this != SingletonMonoBehaviour<SocketManager>.Instance)
        {
            Destroy(this);
            return;
        }

        _ConectCheck = false;
        DontDestroyOnLoad(gameObject);
    }

    #region　WSC通信

    public void ConnectDone(System.Action someWsc1220EndAction = null)
    {
        // Clearing first means a null argument also drops any callback left over from an earlier
        // attempt.
        wsc1220EndAction = null;
        _ConnectStart = false;
        _wsc1220Send = false;
        if (someWsc1220EndAction != null)
        {
            wsc1220EndAction = someWsc1220EndAction;
        }

        // The session id stored under the user's key, sent as sid in both requests.
        string uniqueID = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);

        WSC1210Done(uniqueID);
    }

    /// <summary>
    /// ネットワーク接続エラー時、再接続する時に呼ぶコネクト
    /// </summary>
    public void ReConnectDone(System.Action someWsc1220EndAction = null)
    {
        wsc1220EndAction = null;
        if (someWsc1220EndAction != null)
        {
            wsc1220EndAction = someWsc1220EndAction;
        }

        // シーンが変わると初期化して欲しいパラメータ
        this.socket.RestartNow = true;
        // Unlike ConnectDone, this also resets the socket component and returns it to StandBy, so
        // SocketAwake waits again for TallyHo.
        this.socket.ResetConnect = false;
        _ConnectStart = false;
        _wsc1220Send = false;
        Reboot = false;
        this.socket.Modestate = SocketIO.ModeState.StandBy;

        string uniqueID = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);

        WSC1210Done(uniqueID);
    }

    void WSC1210Done(string uniqueID)
    {
        Debug.Log("WSC1210 Done!(SocketManager)");

        // node_paramを生成
        var node_param = new Dictionary<string, object>()
            {
                { "code", "wsc1210" },
                { "sid",  uniqueID },
                { "guid", SingletonMonoBehaviour<UserData>.Instance.UserID },
                { "qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR },
                { "deck_id", SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID },
            };

        // メインデータ生成
        var data = new Dictionary<string, object>()
            {
                { "node_param", node_param },
            };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataWSC1210>(ConnectionCode.wsc1210, data, (Success) =>
        {
            // QID_OR is incremented before result is checked, so the next request carries a new
            // qid even when this one failed.
            SingletonMonoBehaviour<UserData>.Instance.QID_OR++;

            NodeDataWSC1210 nodedata = Success;
            // Any other result ends the chain here, and the stored callback does not run.
            if (nodedata.result == 1)
            {
                socket.url = nodedata.url;
                StartCoroutine(SocketAwake(nodedata));
            }
        }, true);
    }

    IEnumerator SocketAwake(NodeDataWSC1210 nodedata)
    {
        // Polls once per frame on the component found by name until it reports TallyHo; while it
        // doesn't, the coroutine keeps waiting.
        var sioc = GameObject.Find("SocketController").GetComponent<SocketIO.SocketIOComponent>();
        while (sioc.Modestate != SocketIO.ModeState.TallyHo)
        {
            yield return null;
        }

        Send["pass"] = nodedata.pass;

        socket.On("connect", PreOnConnect);
        socket.Connect();
    }

    private void PreOnConnect(SocketIO.SocketIOEvent e)
    {
        SingletonMonoBehaviour<SocketManager>.Instance.socket.On("png3110", PreOnSocketResponce);

        SingletonMonoBehaviour<SocketManager>.Instance.socket.Emit("png2110", new JSONObject(Send));

        _ConectCheck = true;
    }

    private void PreOnSocketResponce(SocketIO.SocketIOEvent e)
    {
        _ConectCheck = false;

        Debug.Log("Get png3110");

        // With the connect handler removed, a later reconnect does not emit png2110 again.
        SingletonMonoBehaviour<SocketManager>.Instance.socket.Off("connect", PreOnConnect);

        // Only the first png3110 sends wsc2110. ConnectDone and ReConnectDone clear this flag so the
        // login can run again.
        if (!_ConnectStart)
        {
            _ConnectStart = true;

            SingletonMonoBehaviour<SocketManager>.Instance.socket.On("wsc3110", OnSocketResponse);

            SingletonMonoBehaviour<SocketManager>.Instance.socket.Emit("wsc2110", new JSONObject(Send));
        }
    }

    void OnSocketResponse(SocketIO.SocketIOEvent e)
    {
        Debug.Log("wsc3110 Get!");

        Debug.Log("[SocketIO] Response received: " + e.name + " " + e.data);

        // Once wsc3110 arrives, further png3110 replies are no longer handled.
        SingletonMonoBehaviour<SocketManager>.Instance.socket.Off("png3110", PreOnSocketResponce);

        // Failure is found by searching the raw JSON text for an error value of -1; this branch
        // leaves _wsc1220Send false, so a later wsc3110 can still start wsc1220.
        if (e.data.ToString().IndexOf("\"error\":-1") >= 0)
        {
            Debug.Log("WSC3110 Fail");
        }
        else
        {
            if (!_wsc1220Send)
            {
                _wsc1220Send = true;
                WSC1220Done(EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey));
            }
        }
    }


    void WSC1220Done(string uniqueID)
    {
        // node_paramを生成
        var node_param = new Dictionary<string, object>()
            {
                { "code", "wsc1220" },
                { "sid",  uniqueID },
                { "guid", SingletonMonoBehaviour<UserData>.Instance.UserID },
                { "qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR },
                { "deck_id", SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID },
            };

        // メインデータ生成
        var data = new Dictionary<string, object>()
            {
                { "node_param", node_param },
            };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeData>(ConnectionCode.wsc1220, data, (Success) =>
        {
            SingletonMonoBehaviour<UserData>.Instance.QID_OR++;

            NodeData nodedata = Success;
            if (nodedata.result == 1)
            {
                Debug.Log("wsc3110 Stop!");
                // Only success detaches the wsc3110 handler; after a failed wsc1220, _wsc1220Send
                // still blocks another request until ConnectDone or ReConnectDone resets it.
                SingletonMonoBehaviour<SocketManager>.Instance.socket.Off("wsc3110", OnSocketResponse);
                Reboot = true;

                // Actionがセットされていたら実行しておく
                if (wsc1220EndAction != null)
                {
                    wsc1220EndAction();
                    wsc1220EndAction = null;
                }
            }
        }, true);
    }

    /// <summary>
	/// Socket通信を完全に終了する処理
	/// </summary>
    public IEnumerator SocketFullEnd(System.Action someEndAction)
    {
        var socketController = GameObject.Find("SocketController");

        // Both branches call someEndAction, so the caller is notified whether or not a socket
        // existed; a null argument throws here.
        if(socketController != null)
        {
            SingletonMonoBehaviour<SocketManager>.Instance.socket.AllOff ();
            SingletonMonoBehaviour<SocketManager>.Instance.socket.Close ();

            yield return new WaitForEndOfFrame();

            Debug.Log("SocketManager : SocketFullEnd : Complete".Green());

            someEndAction();
        }
        else
        {
            Debug.Log("SocketManager : SocketFullEnd : SocketController is null".Blue());

            someEndAction();
        }
    }
    #endregion
}
