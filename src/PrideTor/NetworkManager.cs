/*
 * Sends API requests to the game server and passes the parsed response to caller callbacks. Each
 * Connect overload calls StartRequest, which adds session fields to the request's node_param,
 * optionally shows a blocking indicator and starts the Common coroutine. Common posts a binary
 * body, strips the response header, then parses and validates the JSON. On success node_head is
 * saved into UserData, where the header view and the maintenance, version and relogin checks read
 * it before the callback runs. Transport errors offer a retry; other failures and forced updates
 * lead back to the title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace PrideTor
{
    /// <summary>
    /// Network manager.
    /// 通信行うために用いるClass
    /// </summary>
    public class NetworkManager : SingletonMonoBehaviour<NetworkManager> {

        /// <summary>
        /// Carries one request from StartRequest into Common and, after a transport error, into the
        /// retry popup, which runs Common again with this same object.
        /// </summary>
        private class ConnectionData
        {
            public ConnectionCode code;
            public Dictionary<string, object> requestParameters;
            public ConnectionSuccessDelegate successCallBack;

            public bool isSuccess;
            /// <summary>
            /// When true the success callback receives the whole response JSON, node_head included;
            /// otherwise it receives only the node_data part.
            /// </summary>
            public bool flgGetAll;
            /// <summary>
            /// Whether a modal indicator is shown while the request is in flight; Common hides it
            /// once the response arrives, and the retry popup shows it again.
            /// </summary>
            public bool isIndicator;
        }

        /// <summary>
        /// Request counter written into node_param as qid. It starts at 1 and rises by one for each
        /// request that carries a node_param code, so the first such request sends 1 and the next
        /// sends 2.
        /// </summary>
        private int qid = 1;

        /// <summary>
        /// Responses to these codes also refresh the on-screen Header after node_head is stored;
        /// other codes update only the stored data.
        /// </summary>
        private static readonly List<ConnectionCode> headerUpdateConnectionCode = new List<ConnectionCode>
        {
            ConnectionCode.cft1110,
            ConnectionCode.crd1210,
            ConnectionCode.crd1230,
            ConnectionCode.gac1110,
            ConnectionCode.gac1210,
            ConnectionCode.acd1110,
            ConnectionCode.gft1110,
            ConnectionCode.gft1210,
            ConnectionCode.mbt1240,
            ConnectionCode.pnt1110,
            ConnectionCode.pnt1111,
            ConnectionCode.pnt1210,
            ConnectionCode.pnt1211,
            ConnectionCode.pnt1220,
            ConnectionCode.shp1110,
            ConnectionCode.shp1210
        };

        /// <summary>
        /// Last did value seen from the server. A value of 0 means none has been seen yet, so the
        /// first response never counts as a relogin.
        /// </summary>
        int did = 0;
        static Dictionary<string, int> dateDic;

        static System.Action instancedHandler;
        static System.Action loggiedInHandler;
        static System.Action tutorialEndHandler;

        static System.Action updataUserHandler;

        /// <summary>
        /// Set when the server's did grows between responses and cleared by a usr1110 response that
        /// passes all checks; this class only writes it, and callers read it.
        /// </summary>
        public bool flagRelogin { get; private set; }

        #region API呼出
        /// <summary>
        /// Connectを行う関数
        /// GET限定
        /// </summary>
        /// <param name="someConnectionCode"> コネクションコード </param>
        /// <param name="someRequestData"> 送信するパラメータ </param>
        /// <param name="someSuccessAction"> クライアント側で追加でデータを扱いたいときに用いる </param>
        /// <param name="isEventStop"> イベントを止めるかどうか </param>
        /// 
        public void Connect<T>(ConnectionCode someConnectionCode, Dictionary<string, object> someRequestData, System.Action<T> someSuccessAction,bool isEventStop = true)
        {
            // The callback runs only after Common's checks pass; the node_data JSON text is
            // converted to T with JsonMapper before the caller's action is called.
            StartRequest(someConnectionCode, someRequestData, (Success) =>
            {
                Debug.Log(string.Format("{0} : Success".Green(), someConnectionCode));
                T respData = JsonMapper.ToObject<T>(Success.m_Data);
                someSuccessAction(respData);
            }, false, isEventStop);
        }

        /// <summary>
        /// Same conversion as above, but isEventStop is fixed to false, so no indicator is shown
        /// for this request.
        /// </summary>
        public void Connect<T>(ConnectionCode someConnectionCode, Dictionary<string, object> someRequestData, System.Action<T> someSuccessAction, System.Action<NodeError> someFailureAction)
        {
            StartRequest(someConnectionCode, someRequestData, (Success) =>
            {
                Debug.Log(string.Format("{0} : Success".Green(), someConnectionCode));
                T respData = JsonMapper.ToObject<T>(Success.m_Data);
                someSuccessAction(respData);
            }, false, false);
        }

        /// <summary>
        /// Connectを行う関数
        /// GET限定
        /// 少々メンヨーだが、JsonDataで受け取りたい場合に用いる
        /// </summary>
        /// <param name="someConnectionCode"> コネクションコード </param>
        /// <param name="someRequestData"> 送信するパラメータ </param>
        /// <param name="someSuccessAction"> クライアント側で追加でデータを扱いたいときに用いる </param>
        /// <param name="isEventStop"> イベントを止めるかどうか </param>
        public void Connect(ConnectionCode someConnectionCode, Dictionary<string, object> someRequestData, System.Action<string> someSuccessAction, bool isEventStop = true)
        {
            // Hands the node_data JSON text to the action without converting it.
            StartRequest(someConnectionCode, someRequestData, (Success) =>
            {
                Debug.Log(string.Format("{0} : Success".Green(), someConnectionCode));
                someSuccessAction(Success.m_Data);
            }, false, isEventStop);
        }


        /// <summary>
        /// Connectを行う関数
        /// GET限らず
        /// 少々メンヨーだが、JsonDataで受け取りたい場合に用いる
        /// </summary>
        /// <param name="someConnectionCode"> コネクションコード </param>
        /// <param name="someRequestData"> 送信するパラメータ </param>
        /// <param name="someSuccessAction"> クライアント側で追加でデータを扱いたいときに用いる </param>
        public void Connect(ConnectionCode someConnectionCode, Dictionary<string, object> someRequestData, System.Action<string> someSuccessAction, System.Action<string> someFailureAction)
        {
            // Raw-text variant that never shows the indicator.
            StartRequest(someConnectionCode, someRequestData, (Success) =>
            {
                Debug.Log(string.Format("{0} : Success".Green(), someConnectionCode));
                someSuccessAction(Success.m_Data);
            }, false, false);
        }

        /// <summary>
        /// Passes flgGetAll true, so the action gets the full response, node_head and node_data
        /// together, as JSON text.
        /// </summary>
        public void Connect_GetAll(ConnectionCode someConnectionCode, Dictionary<string, object> someRequestData, System.Action<string> someSuccessAction, bool isEventStop = true)
        {
            StartRequest(someConnectionCode, someRequestData, (Success) =>
                {
                    Debug.Log(string.Format("{0} : Success".Green(), someConnectionCode));
                    someSuccessAction(Success.m_Data);
                }, true, isEventStop);
        }

        /// <summary>
        /// Full-response variant that never shows the indicator.
        /// </summary>
        public void Connect_GetAll(ConnectionCode someConnectionCode, Dictionary<string, object> someRequestData, System.Action<string> someSuccessAction, System.Action<string> someFailureAction)
        {
            StartRequest(someConnectionCode, someRequestData, (Success) =>
            {
                Debug.Log(string.Format("{0} : Success".Green(), someConnectionCode));
                someSuccessAction(Success.m_Data);
            }, true, false);
        }
        #endregion

        /// <summary>
        /// リクエスト開始メソッド
        /// </summary>
        /// <param name="someConnectionCode"> コネクションコード </param>
        /// <param name="someRequestParameters"> 送信パラメータ </param>
        /// <param name="someSuccessCallBack"> 成功時に呼び出すメソッド </param>
        /// <param name="someFlgGetAll"> データ引き上げ部分をClient側で操作したい場合のフラグ </param>
        void StartRequest(ConnectionCode someConnectionCode, Dictionary<string, object> someRequestParameters, ConnectionSuccessDelegate someSuccessCallBack, bool someFlgGetAll = false, bool isEventStop = false)
        {
            // Session fields are added only when the caller supplies a node_param dictionary that
            // contains a code. The dictionary is changed in place, so the caller's object holds
            // sid and qid afterwards.
            if (someRequestParameters.ContainsKey("node_param"))
            {
                // The value must be a Dictionary<string, object>; the cast throws for any other
                // type.
                var node_param = (Dictionary<string, object>)someRequestParameters["node_param"];

                if (node_param.ContainsKey("code"))
                {
                    switch ((string)node_param["code"])
                    {
                        // These two codes get only sid and qid, without guid or lid.
                        case "usr1110":
                        case "usr1210":
                            node_param["sid"] = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
                            node_param["qid"] = qid;
                            qid++;
                            break;
                        // Every other code also sends the user id and login id taken from
                        // UserData.
                        default:
                            node_param["sid"] = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
                            node_param["qid"] = qid;
                            qid++;
                            node_param["guid"] = SingletonMonoBehaviour<UserData>.Instance.UserID;
                            node_param["lid"] = SingletonMonoBehaviour<UserData>.Instance.LoginID;
                            break;
                    }
                }
            }

            ConnectionData connectionData = new ConnectionData();
            connectionData.code = someConnectionCode;
            connectionData.requestParameters = someRequestParameters;
            connectionData.successCallBack = someSuccessCallBack;
            connectionData.flgGetAll = someFlgGetAll;
            connectionData.isIndicator = isEventStop;

            // The indicator is shown before the coroutine starts; Common hides it as soon as the
            // response arrives, before any of its checks.
            if (connectionData.isIndicator)
            {
                ModalWindow.Indicator(true);
            }

            StartCoroutine(Common(connectionData));
        }

        /// <summary>
        /// API通信を行い、結果を渡す関数
        /// </summary>
        /// <returns>The common.</returns>
        /// <param name="data">Data.</param>
        IEnumerator Common(ConnectionData data)
        {
            //通信開始のログを出力
            Debug.Log(string.Format("{0} : Response Process Start".Yellow(), data.code));

            // Serializes the parameters together with the connection code into the binary request
            // body through TacNetwork.
            byte[] l_PostBytes = TacNetwork.NetworkData.ConvertToBinaryData(data.requestParameters, data.code, true);

            Dictionary<string, string> l_Headers = new Dictionary<string, string>();
            l_Headers.Add("Content-Type", "application/octet-stream");
            // Because a body is supplied, WWW sends a POST to Config.API; the coroutine resumes
            // when the download finishes.
            WWW l_www = new WWW(Config.API, l_PostBytes, l_Headers);
            yield return l_www;

            // Hiding the indicator here covers every later exit, both success and failure.
            if (data.isIndicator)
            {
                ModalWindow.Indicator(false);
            }

            //WWWコネクションがエラーの場合
            if (l_www.error != null)
            {
                //通信失敗時の処理
                Connect_Failure(data, ConnectionResultType.Failure_WWW, l_www.error);
                yield break;
            }

            //通信成功時の処理
            int l_HeaderLength = 0;
            // Decodes the binary header at the start of the response. Its first entry must give
            // the byte offset where the JSON payload begins.
            List<Dictionary<string, int>> l_HeaderData = TacNetwork.NetworkData.DecodeResponseHeader(l_www.bytes, ref l_HeaderLength);

            int l_StartPos = 0;
            // A missing offset counts as an analysis failure and leads to the title-scene popup.
            if (l_HeaderData[0].TryGetValue(TacNetwork.HeaderDataKey.DataStartPos, out l_StartPos) == false)
            {
                Connect_Failure(data, ConnectionResultType.Failure_analysis);
                yield break;
            }

            // Drops the header bytes and decodes the remaining bytes as UTF-8 JSON text.
            string l_StrJson = System.Text.Encoding.UTF8.GetString(TacNetwork.NetworkData.RemoveDataHeader(l_www.bytes, l_StartPos));
            Debug.Log("NetworkManager : Common : " + data.code + " : Return From : " + l_StrJson);

            JsonData l_JsonParseData = JsonManager.Parse(l_StrJson);
            // Only a JSON object passes this point; an array or a scalar gives null here and fails
            // as a conversion error.
            IDictionary l_JsonDictionary = l_JsonParseData as IDictionary;

            if (l_JsonDictionary == null)
            {
                Connect_Failure(data, ConnectionResultType.Failure_conversion);
                yield break;
            }

            // A node_error key from the server fails the request even when node_head and node_data
            // are also present.
            if (l_JsonDictionary.Contains("node_error") == true)
            {
                Connect_Failure(data, ConnectionResultType.Failure_NodeError);
                yield break;
            }

            if (l_JsonDictionary.Contains("node_head") == false)
            {
                Connect_Failure(data, ConnectionResultType.Failure_NotFound_NodeHead);
                yield break;
            }

            if (l_JsonDictionary.Contains("node_data") == false)
            {
                Connect_Failure(data, ConnectionResultType.Failure_NotFound_NodeData);
                yield break;
            }
            //すベての条件をクリアした場合
            data.isSuccess = true;

            //NodeHeader更新
            HeaderDataUpdate(l_JsonParseData);

            //NodeHeadを扱う場合、Header表示更新
            HeaderViewUpdate(data.code);

            //メンテナンス判定
            if (CheckIsMaintenance())
            {
                // Maintenance is checked before the app and resource versions, so only the first
                // matching condition shows its popup. None of these three paths calls the success
                // callback.
                MaintenanceTrue();
                yield break;
            }

            //バージョンアップ判定
            if (CheckIsAppliVersionUp())
            {
                AppliVersionUpTrue();
                yield break;
            }

            //リソースバージョンアップ判定
            if (CheckIsResourceVersionUp())
            {
                ResourceVersionUpTrue();
                yield break;
            }

            // Relogin is only flagged here; unlike the checks above, it does not stop the success
            // callback.
            if (CheckIsRelogin())
            {
                flagRelogin = true;
            }
            // This runs after CheckIsRelogin, so a usr1110 response always leaves the flag false,
            // even when did grew.
            if (data.code == ConnectionCode.usr1110)
            {
                flagRelogin = false;
            }

            // node_data is extracted unless the caller asked for the whole response.
            string l_Data = (data.flgGetAll == true) ? l_JsonParseData.ToJson() : l_JsonParseData["node_data"].ToJson();

            //成功時に呼び出す関数を呼ぶ
            ConnectionSuccessDelegate d = data.successCallBack;

            // The callback receives the connection code, the JSON text and the Sucsess result.
            ResponseData l_ResonseData = new ResponseData();
            l_ResonseData.m_ConnectionCode = data.code;
            l_ResonseData.m_Data = l_Data;
            l_ResonseData.m_Result = ConnectionResultType.Sucsess;
            d(l_ResonseData);

            yield break;
        }

        /// <summary>
        /// WWW通信，変換エラー
        /// </summary>
        /// <param name="data">connectionデータ</param>
        void Connect_Failure(ConnectionData data, ConnectionResultType someConnectionResultType, string someErrorLog = "")
        {
            // Logs first, then chooses the popup: only WWW transport errors are retried, and every
            // parse or server-reported failure sends the player back to the title scene.
            Connect_FailureErrorLog(data.code, someConnectionResultType, someErrorLog);

            if (someConnectionResultType == ConnectionResultType.Failure_WWW)
            {
                ConnectionErrorOpenRetryPopup(data);
            }
            else
            {
                ConnectionErrorOpenCommonPopup(data.code);
            }
            
        }

        /// <summary>
        /// コネクション失敗のログ
        /// </summary>
        /// <param name="someConnectionCode">失敗したコネクションコード</param>
        /// <param name="someConnectionResultType">コネクションエラーコード</param>
        /// <param name="someErrorLog">エラーログ</param>
        void Connect_FailureErrorLog(ConnectionCode someConnectionCode, ConnectionResultType someConnectionResultType, string someErrorLog)
        {
            // This only writes logs; a result type that is not listed logs nothing.
            switch (someConnectionResultType)
            {
                case ConnectionResultType.Failure_WWW:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : WWW Error = " + someErrorLog);
                    break;

                case ConnectionResultType.Failure_analysis:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : 解析失敗");
                    break;

                case ConnectionResultType.Failure_conversion:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : JsonData 変換失敗");
                    break;

                case ConnectionResultType.Failure_NodeError:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : Found [ node_error ] : サーバーからのエラー通知発見");
                    break;

                case ConnectionResultType.Failure_NotFound_NodeHead:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : Not Found [ node_head ] : 返答値にNode_Headが見当たらず");
                    break;

                case ConnectionResultType.Failure_NotFound_NodeData:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : Not Found [ node_data ] : 返答値にNode_Dataが見当たらず");
                    break;
            }
        }

        #region 応答値処理
        /// <summary>
        /// データヘッダーアップデート
        /// </summary>
        /// <param name="someJsondata">Json data.</param>
        private void HeaderDataUpdate(JsonData someJsondata)
        {
            //NodeHeaderを取得。UserDataに保存する
            SingletonMonoBehaviour<UserData>.Instance.Nodehead = JsonMapper.ToObject<NodeHead>(someJsondata["node_head"].ToJson());
        }

        /// <summary>
        /// 対象のコネクションコードであれば、Headerの表示を更新する
        /// </summary>
        private void HeaderViewUpdate(ConnectionCode someConnectionCode)
        {
            // Codes outside the list return without touching the view.
            if (!headerUpdateConnectionCode.Contains(someConnectionCode))
            {
                return;
            }

            // GameObject.Find returns null when no active object named Header exists, so the view
            // update is skipped on scenes without a header.
            if (GameObject.Find("Header") != null)
            {
                SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
            }
        }
        #endregion

        #region 被必須処理
        /// <summary>
        /// メンテナンス判定関数
        /// </summary>
        /// <returns>メンテナンス中はtrue、メンテナンス中でなければfalseで返す.</returns>
        private bool CheckIsMaintenance()
        {
            // Casts the numeric status from node_head. Only MaintenanceGeneral returns true, so
            // MaintenanceAdmin and any unlisted value let the request continue.
            switch ((Status)SingletonMonoBehaviour<UserData>.Instance.Nodehead.m_status)
            {
                //通常
                case Status.NormalGeneral:
                    return false;

                case Status.NormalAdmin:
                    return false;

                //お知らせ
                case Status.AnnounceGeneral:
                    return false;

                case Status.AnnounceAdmin:
                    return false;

                //メンテナンス
                case Status.MaintenanceGeneral:
                    return true;

                case Status.MaintenanceAdmin:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// アプリバージョン判定処理
        /// </summary>
        /// <returns>通信のアプリバージョンと端末に保存されているアプリバージョンを確認し、結果を返す</returns>
        private bool CheckIsAppliVersionUp()
        {
            // The comparison is strictly greater, so a server version equal to Config.APP_VERSION
            // passes.
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.appli > Config.APP_VERSION)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// リソースバージョン判定処理
        /// </summary>
        /// <returns>通信のリソースVと端末に保存されているリソースVを確認し、結果を返す</returns>
        private bool CheckIsResourceVersionUp()
        {
            //PlayerPrefsをリソースVを比較しクライアントのリソースVよりサーバーのリソースVが大きかったら
            //初回の場合は保存のみ
            if (EncryptedPlayerPrefs.GetInt("resourceVersion") == 0)
            {
                // When the stored version reads 0 (first run), the server value is recorded and no
                // update is requested.
                EncryptedPlayerPrefs.SetInt("resourceVersion", SingletonMonoBehaviour<UserData>.Instance.Nodehead.resource);
                return false;
            }
            //リソースバージョンアップ青天井なら
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.resource > EncryptedPlayerPrefs.GetInt("resourceVersion"))
            {
                // Example: stored 3 and server 4 gives true. ResourceVersionUpTrue then stores 4,
                // so a later response carrying 4 passes.
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool CheckIsRelogin()
        {
            bool flag = false;
            // did arrives as a string and must hold a decimal integer; int.Parse throws otherwise,
            // and that happens inside the coroutine after node_head has already been stored.
            int serverDid = int.Parse(SingletonMonoBehaviour<UserData>.Instance.Nodehead.did);
            if (did != 0)
            {
                if (did < serverDid)
                {
                    flag = true;
                }
            }
            // Recorded on every call. Example: did 5 followed by server 6 gives true and stores 6,
            // and a following 6 gives false; a smaller server value replaces the stored one
            // without flagging.
            did = serverDid;

            return flag;
        }
        #endregion

        #region 終了時処理
        private void MaintenanceTrue()
        {
            // The move to the title scene happens only when the player confirms the modal.
            ModalWindow.ModalOk("メンテナンス", "現在メンテナンス中です\nメンテナンス終了後にログインをお願いします", () =>
                {
                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
                });
        }

        private void AppliVersionUpTrue()
        {
            ModalWindow.ModalOk("アプリバージョンアップ", "アプリの最新版をダウンロードしてください", () =>
                {
                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
                    // Also opens an external download page through Application.OpenURL after the
                    // scene change has been requested.
                    Application.OpenURL("https://play.google.com/apps/testing/com.bribetor.lastgnosia");
                });
        }

        /// <summary>
        /// The new resource version is stored before the popup appears, so the same server value
        /// stops counting as an update even if the player never confirms.
        /// </summary>
        private void ResourceVersionUpTrue()
        {
            //最新リソースで保存
            EncryptedPlayerPrefs.SetInt("resourceVersion", SingletonMonoBehaviour<UserData>.Instance.Nodehead.resource);

            ModalWindow.ModalOk("リソースバージョンアップ", "最新のリソースをダウンロードしてください", () =>
                {
                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
                });
        }
        #endregion

        #region エラーポップアップ
        private void ConnectionErrorOpenCommonPopup(ConnectionCode someConnectionCode = ConnectionCode.None)
        {
            // The connection code is appended to the message so the failing call can be
            // identified.
            ModalWindow.ModalOk("通信エラー", "通信エラーが発生したため\nタイトル画面に戻ります\n\nerror\n" + someConnectionCode, () =>
                {
                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
                });
        }

        private void ConnectionErrorOpenRetryPopup(ConnectionData data)
        {
            // The retry waits for the OK press. It reruns Common with the same ConnectionData, so
            // the parameters already stamped by StartRequest, qid included, are sent again
            // unchanged.
            ModalWindow.ModalOk("通信エラー", "通信に失敗しました。\nリトライします", () =>
                {
                    if (data.isIndicator)
                    {
                        // The indicator is restored because Common hid it when the failed response
                        // came in.
                        ModalWindow.Indicator(true);
                    }

                    StartCoroutine(Common(data));
                });
        }
        #endregion
    }
}
