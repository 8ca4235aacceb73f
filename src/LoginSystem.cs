using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PrideTor;

public class LoginSystem : MonoBehaviour {	

	//========================
	// 定数
	//========================
	const int MATCHINGROOM = 10, BATTLEWAIT = 20, BATTLENOW = 30;
	
	//========================
	// public
	//========================
	[SerializeField] GameObject startModeSelectModal;
	[SerializeField] GameObject takeOverInputModal;
	[SerializeField] GameObject agreementConfirmModal;
	[SerializeField] GameObject playerNameInputModal;
	[SerializeField] GameObject downloadManagerPrefab;
		
	//========================
	// private
	//========================
	bool buttonEventStop = false;
	
	// ログイン初期化
    public void LoginButton()
	{
		// QIDを乱数で生成
		SingletonMonoBehaviour<UserData>.Instance.QID_OR = UnityEngine.Random.Range (0, 16777216);
		// SIDを作成する
		// IPHONE PreferenceにSIDがあるかどうか
		if (PlayerPrefs.HasKey(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey))
			//SIDがある場合、USR1110送信
			Usr1110Done(EncryptedPlayerPrefs.GetString (SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey));
		else
			//SIDがない場合、UniqueIDを作成してSIDに代入、USR1110送信
			Usr1110Done(CreateUniqueID());
			
	}	

	/// <summary>
	/// usr1110Dones this instance.
	/// </summary>
	void Usr1110Done(string uniqueID)
	{
        Debug.Log("USR1110 Done!");
        var node_param = new Dictionary<string, object>() 
		{
			{"code", "usr1110"},
			{"qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR},
			{"sid", uniqueID},
			{"platform_type", Config.PLATFORM == "iPhone" ? 1 : 2}

		};
		var body = new Dictionary<string, object>() 
		{
			{"node_param", node_param}
		};

		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeData>(
			ConnectionCode.usr1110, body, Success => 
			{
            Debug.Log("USR1110 End!");
			// QIDをインクリメントする
			SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
			// result == 3、新規プレイヤーなので引き継ぎ選択を開始
			if (Success.result == 3)
				StartModeSelectModalSetUp();
			else if(Success.result == 8)
				return;
			else
			{
				// サポートコードをキャッシュしておく
				if (EncryptedPlayerPrefs.GetString("support_code") != Success.support_code)
					EncryptedPlayerPrefs.SetString("support_code", Success.support_code);
				// LOGIN送信
				StartCoroutine(LoginConnectComplete(Success));
			}
			}, true
		);		
	}

    /// <summary>
    /// Usr1210s the done.
    /// </summary>
    public void USR1210Done(string uniqueID, string pcname)
    {
        Debug.Log("USR1210 Done!");
		var node_param = new Dictionary<string, object>()
		{
			{"code", "usr1210"},
			{"sid", uniqueID},
			{"qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR},
			{"name", pcname}
		};
		var body = new Dictionary<string, object>()
		{
			{"node_param", node_param}
		};

		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataUsr1210>(
			ConnectionCode.usr1210, body, Success=> {
            Debug.Log("USR1210 End");
			SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
			Usr1110Done(uniqueID);
			}, Failure => {
			}
			);
    }

    /// <summary>
    /// Qst1220s the done.
    /// </summary>
    void QST1220Done()
    {
        Debug.Log("QST1220 Done!!");
		var node_param = new Dictionary<string, object>()
		{
			{"code", "qst1220"},
			{"win", -1},
			{"battle_log", SingletonMonoBehaviour<UserData>.Instance.BattleLog},
			{"inputarray", SingletonMonoBehaviour<UserData>.Instance.BattleInputarray},
			{"actarray", SingletonMonoBehaviour<UserData>.Instance.BattleActarray}
		};
		var body = new Dictionary<string, object>()
		{
			{"node_param", node_param}
		};

		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataQST1220>(
			ConnectionCode.qst1220, body, Success=> {
			SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
			NextScene();
			}, Failure => {
			}
			);
    }
    /// <summary>
    /// Chl1220Dones this instance.
    /// </summary>
    void Chl1220Done()
    {
        Debug.Log("CHL1220 Done!!");
		var node_param = new Dictionary<string, object>()
		{
			{"code", "chl1220"},
			{"win", -1},
			{"battle_log", SingletonMonoBehaviour<UserData>.Instance.BattleLog},
			{"inputarray", SingletonMonoBehaviour<UserData>.Instance.BattleInputarray},
			{"actarray", SingletonMonoBehaviour<UserData>.Instance.BattleActarray}
		};
		var body = new Dictionary<string, object>()
		{
			{"node_param", node_param}
		};

		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataCHL1220>(
			ConnectionCode.chl1220, body, Success=> {
			SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
			NextScene();
			}, Failure => {
			}
			);
    }
    /// <summary>
    /// Mbt1240Dones this instance.
    /// </summary>
    void MBT1240Done()
    {
        Debug.Log("MBT1240 Done");
		var node_param = new Dictionary<string, object>()
		{
			{"code", "mbt1240"},
			{"mid", SingletonMonoBehaviour<UserData>.Instance.MatchingID}
		};
		var body = new Dictionary<string, object>()
		{
			{"node_param", node_param}
		};

		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataMBT1240>(
			ConnectionCode.mbt1240, body, delegate(NodeDataMBT1240 Success)
			{
				if(Success.result == 14){
					Debug.Log("LoginSystem : MBT1240Done : result == 14 : 一定時間後に再度この通信を行う");
					StartCoroutine(SingletonMonoBehaviour<GameManager>.Instance.DelayMethod(2f, delegate{MBT1240Done();} ));
				}
				else{
					SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
					SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop = false;
					NextScene();
				}
			}, true
		);
    }
    /// <summary>
    /// Loads the user data.
    /// </summary>
    private void LoadUserData(NodeData nodedata)
    {
        SingletonMonoBehaviour<UserData>.Instance.UserID = nodedata.guid;
        // ユーザー名
        SingletonMonoBehaviour<UserData>.Instance.UserName = nodedata.name;
        SingletonMonoBehaviour<UserData>.Instance.LoginID = nodedata.lid;
        SingletonMonoBehaviour<UserData>.Instance.mTodayFirstLogin = nodedata.login;
        SingletonMonoBehaviour<UserData>.Instance.ClearQuestID = nodedata.clear_quest_id;
        SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard = nodedata.clear_quest_id_difficulty_01;
        SingletonMonoBehaviour<UserData>.Instance.TutorialCount = nodedata.tutorial_count;

        // カードデータ
        SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Clear();
        for (int i = 0; i < nodedata.user_card_data.Count; i++)
        {
            CardStatus _cs = new CardStatus((int)nodedata.user_card_data[i].card_id,
                (int)nodedata.user_card_data[i].card_lv,
                (int)nodedata.user_card_data[i].index,
                (int)nodedata.user_card_data[i].premium,
                (int)nodedata.user_card_data[i].num,
                (int)nodedata.user_card_data[i].favorite);
            SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Add(_cs);
        }
        SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = nodedata.user_deck_data;

        // 選択デッキのセット
        SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = (int)nodedata.deck_display;

        // ユーザーアイテム
        SingletonMonoBehaviour<UserData>.Instance.Useritemdata.Clear();
        foreach (UserItemData _uid in nodedata.user_item_data)
        {
            SingletonMonoBehaviour<UserData>.Instance.Useritemdata.Add(_uid);
        }

        // 職業のスキル解放状態
        // とりあえずユーザーレベルを設置
        SingletonMonoBehaviour<UserData>.Instance.NowLevel = nodedata.lv;
        SingletonMonoBehaviour<UserData>.Instance.NowEXP = nodedata.exp;
        for (int i = 0; i < 13; i++)
        {
            NowJOBStatus _njs = new NowJOBStatus();
            switch (i)
            {
                case 0: _njs.Jobid = JOBCONDICION.WARRIORKNIGHT;
                    break;
                case 1: _njs.Jobid = JOBCONDICION.WARRIORSWORDSMAN;
                    break;
                case 2: _njs.Jobid = JOBCONDICION.WARRIORFIGHTER;
                    break;
                case 3: _njs.Jobid = JOBCONDICION.WARRIORBARBARIAN;
                    break;
                case 4: _njs.Jobid = JOBCONDICION.ASSASSINAGENT;
                    break;
                case 5: _njs.Jobid = JOBCONDICION.ASSASSINBANDIT;
                    break;
                case 6: _njs.Jobid = JOBCONDICION.ASSASSINNINJA;
                    break;
                case 7: _njs.Jobid = JOBCONDICION.MAGESORCERER;
                    break;
                case 8: _njs.Jobid = JOBCONDICION.MAGESHIGHSORCERER;
                    break;
                case 9: _njs.Jobid = JOBCONDICION.MAGEELEMENTIALLIST;
                    break;
                case 10: _njs.Jobid = JOBCONDICION.MONKNOVICE;
                    break;
                case 11: _njs.Jobid = JOBCONDICION.MONKPRIEST;
                    break;
                case 12: _njs.Jobid = JOBCONDICION.MONKBISHOP;
                    break;



                default: break;
            }
            SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.Add(_njs);
        }

        // 職業のレベル
        for (int i = 0; i < nodedata.user_job_data.Count; i++)
        {
            switch (nodedata.user_job_data[i].job_type)
            {
				default:
					break;
                case "FIGHTER":
                    for (int j = 0; j < 4; j++)
                    {
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel = nodedata.user_job_data[i].lv;
                        List<int> totalexp = new List<int>();
                        totalexp.Add(0);//レベル1時の値
                        for (int k = 1; k < SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel; k++)
                        {
                            totalexp.Add(totalexp[k - 1] +
                                JOBLEVELSTATUS.JobLvDic.Find(x => x.LV == k && x.JOBTYPE == JOB_TYPE.FIGHTER).EXP);
                        }
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].JobExp = totalexp[nodedata.user_job_data[i].lv - 1] + nodedata.user_job_data[i].exp;
                    }
                    break;

                case "NINJA":
                    for (int j = 4; j < 7; j++)
                    {
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel = nodedata.user_job_data[i].lv;
                        List<int> totalexp = new List<int>();
                        totalexp.Add(0);//レベル1時の値
                        for (int k = 1; k < SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel; k++)
                        {
                            totalexp.Add(totalexp[k - 1] +
                                JOBLEVELSTATUS.JobLvDic.Find(x => x.LV == k && x.JOBTYPE == JOB_TYPE.NINJA).EXP);
                        }
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].JobExp = totalexp[nodedata.user_job_data[i].lv - 1] + nodedata.user_job_data[i].exp;
                    }
                    break;

                case "ELF":
                    for (int j = 7; j < 10; j++)
                    {
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel = nodedata.user_job_data[i].lv;
                        List<int> totalexp = new List<int>();
                        totalexp.Add(0);//レベル1時の値
                        for (int k = 1; k < SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel; k++)
                        {
                            totalexp.Add(totalexp[k - 1] +
                                JOBLEVELSTATUS.JobLvDic.Find(x => x.LV == k && x.JOBTYPE == JOB_TYPE.ELF).EXP);
                        }
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].JobExp = totalexp[nodedata.user_job_data[i].lv - 1] + nodedata.user_job_data[i].exp;
                    }
                    break;

                case "PRIEST":
                    for (int j = 10; j < 13; j++)
                    {
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel = nodedata.user_job_data[i].lv;
                        List<int> totalexp = new List<int>();
                        totalexp.Add(0);//レベル1時の値
                        for (int k = 1; k < SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel; k++)
                        {
                            totalexp.Add(totalexp[k - 1] +
                                JOBLEVELSTATUS.JobLvDic.Find(x => x.LV == k && x.JOBTYPE == JOB_TYPE.PRIEST).EXP);
                        }
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].JobExp = totalexp[nodedata.user_job_data[i].lv - 1] + nodedata.user_job_data[i].exp;
                    }
                    break;
            }
        }

        // ゴールド
        SingletonMonoBehaviour<UserData>.Instance.Gold = nodedata.gold;
		SingletonMonoBehaviour<UserData>.Instance.USER_CODE = nodedata.user_code;

		// UserChallengeData || チャレンジクエストの開放状況
		SingletonMonoBehaviour<UserData>.Instance.Userchallangedata = nodedata.user_challenge_data;
    }

    /// <summary>
    /// Logins the connect complete.
    /// </summary>
    IEnumerator LoginConnectComplete(NodeData nodedata)
    {	
		
#if UNITY_EDITOR
		// エディタのみ
		SingletonMonoBehaviour<UserData>.Instance.DoEditor = true;
#endif

		// ダウンロードプレファブ生成
		GameObject modal = ModalWindow.ModalObject(
				downloadManagerPrefab, 
				"Img Popup BG",
				"Popup Main");
		var downloadM = modal.GetComponent<DownloadManager>();
		
		downloadM.Init();
		yield return StartCoroutine(downloadM.Download());

		if( downloadM.isError ){
			ModalWindow.ModalOk(
				"ダウンロードエラー",
				"リソースダウンロードでエラーが発生しました", 
				delegate() {
					ModalWindow.SetClose(modal);
					//リソースのダウンロードが正常に終了しなかった場合、状況によって上手く動かなくなる可能性が高い。
					//そのため、確実にうまく動く場所まで戻す。
					SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
				});

			yield break;
		}
		
		ModalWindow.SetClose(modal);
		
		//配列から全部取ることにした時のコルーチン
		yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("csv") );
		yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("text") );
		yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("card") );
		yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("job") );
		yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("enemy") );
		yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("image") );
		yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("bgm") );
		yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("se") );
		yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("voice") );

		//オーディオクリップ追加
		SingletonMonoBehaviour<SoundManager>.Instance.AddSoundsFromAssetBundle();
		
		// ユーザーデータロード
        LoadUserData(nodedata);

		NextScene();
    }
	

    /// <summary>
    /// Nexts the scene.
    /// </summary>
    void NextScene()
    {
        // クエスト
        // QST1220_Doneの際も呼ばれる
        if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == (int)Battle.Type.QUEST)
        {
            QST1220Done();
        }
        //チャレンジクエスト
        else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == (int)Battle.Type.CHALLENGE)
        {
            Chl1220Done();
        }
        // アリーナ
        // MBT1240_Doneの際も呼ばれる
        else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == (int)Battle.Type.ARENAMATCHING ||
            SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == (int)Battle.Type.ARENABATTLE ||
            SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == (int)Battle.Type.KOGAMERESULT)
        {
            // アリーナ再接続
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type != (int)Battle.Type.KOGAMERESULT &&
                SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == BATTLENOW &&
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop == true)
                MBT1240Done();
            else
            {
                // アリーナに行く直前に通った関数によりセットされた状態に合わせて
                // きちんと表示が行われるように調整する
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype = SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == (int)Battle.Type.ARENAMATCHING ? BattleType.Arena :
                    SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == (int)Battle.Type.ARENABATTLE ? BattleType.KongameBattle : SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == (int)Battle.Type.KOGAMERESULT ? BattleType.KogameResult : BattleType.Arena;
                SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine = SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type;
                SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = true;
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCADE, true);
            }
        }
        // チュートリアル
        else if (SingletonMonoBehaviour<UserData>.Instance.TutorialCount < TutorialMain.TUTORIAL_MAX)
        {
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TUTORIAL, true);
        }
        // 通常
        else
        {
            if (SingletonMonoBehaviour<UserData>.Instance.mTodayFirstLogin == 1)
            {
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true);
            }
            else
            {

                //ログインボーナス画面へ行く
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.LOGINBONUS, true);
            }
            
        }
    }

    /// <summary>
    /// Creates the unique ID.
    /// </summary>
    string CreateUniqueID()
    {
        //バイナリにはない値をUNIQUE化に足しておく
        byte[] nowbinary = BitConverter.GetBytes(DateTime.UtcNow.ToBinary());

        // Guid
        byte[] guidbinary = Guid.NewGuid().ToByteArray();
        byte[] combbinary = new byte[nowbinary.Length + guidbinary.Length];
        Buffer.BlockCopy(nowbinary, 0, combbinary, 0, nowbinary.Length);
        Buffer.BlockCopy(guidbinary, 0, combbinary, nowbinary.Length, guidbinary.Length);
		// Base64に変換
        string uniqueID = Convert.ToBase64String(combbinary);
        //記憶する
		EncryptedPlayerPrefs.SetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey, uniqueID);
		PlayerPrefs.Save();

        return uniqueID;
    }
	
	// 引継ぎ/新規登録選択モーダル作成
	void StartModeSelectModalSetUp () {
		
		GameObject modal = ModalWindow.ModalObject(
				startModeSelectModal, 
				"Modal BG",
				"Modal Main");
		StartModeSelectModal modalScript = modal.GetComponent<StartModeSelectModal>();
		
		modalScript.TextSetting ("ゲームスタート", 
			                     "オープンベータでは\n「引継ぎ」機能をご使用することは出来ません。\n新規登録より\nプレイを開始して下さい。",
			                     "引き継ぎ",
			                     "新規登録");
		
		modalScript.EventSetting(delegate(){

			if (buttonEventStop)
				return;

			ModalWindow.SetClose(modal);
			
			TakeOverInputModalSetUp();
		},
		delegate(){

			if (buttonEventStop)
				return;
			

			ModalWindow.SetClose(modal);
			
			AgreementConfirmModalSetUp();
			
		});
		
	}
	
	// 引継ぎ入力モーダル作成
	void TakeOverInputModalSetUp () {
		
		GameObject modal = ModalWindow.ModalObject(
				takeOverInputModal, 
				"Modal BG",
				"Modal Main");
		TakeOverInputModal modalScript = modal.GetComponent<TakeOverInputModal>();
		
		modalScript.TextSetting ("引き継ぎ", 
			                         "引き継ぎに必要な情報を入力したあとに\nＯＫボタンを押してください",
			                         "キャンセル",
			                         "OK");
		
		modalScript.EventSetting(delegate(){

			if (buttonEventStop)
				return;
			

			ModalWindow.SetClose(modal);
			
			StartModeSelectModalSetUp();
			
		},
		delegate(){

			if (buttonEventStop)
				return;
			

			buttonEventStop = true;

			ConnectUsr1240(modalScript.idInputField.text, modalScript.passInputField.text, delegate(NodeDataUSR1240 response)
			{

				buttonEventStop = false;

				if(response.result == 1)
				{
					ModalWindow.SetClose(modal);

					ModalWindow.ModalOk("引き継ぎ成功", string.Format("引継ぎコードの入力が完了しました\n\nプレイヤー名\n{0}\n\nOKを押すことでタイトルに戻ります\n\n" + StringExtensions.Red("※使用された引継ぎコードは使用できなくなります\n新たに引き継ぎが必要になる場合は\n新しく設定を行ってください"), response.name),
					delegate() {
						SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
					});
				}
				else if(response.result == 3)
				{
					ModalWindow.ModalOk("引き継ぎ失敗", "入力された内容に誤りがあるか\n\n入力期限切れの可能性があります", null);
				}
				else if(response.result == 8)
				{
					ModalWindow.ModalOk("引き継ぎ失敗", "このユーザーはアカウント制限されています", null);
				}

				// サポートコードをキャッシュしておく
				EncryptedPlayerPrefs.SetString("support_code", response.support_code);
			});
			
		});
		
	}
	
	// 規約確認モーダル作成
	void AgreementConfirmModalSetUp () {
		
		GameObject modal = ModalWindow.ModalObject(
				agreementConfirmModal, 
				"Modal BG",
				"Modal Main");
		
		modal.GetComponent<AgreementConfirmModal>().Init(
				"利用規約", 
		        "利用規約に同意して\nゲームを開始しますか？",
				"キャンセル",
				"OK",
		        delegate() {

					modal.GetComponent<AgreementConfirmModal>().Close();
					ModalWindow.SetClose(modal);
		
					StartModeSelectModalSetUp();
		
					ModalWindow.ModalOk("確認", "ラストグノウシアをプレイするには\n利用規約への同意が必要です", null);
				}, 
		        delegate() {

					modal.GetComponent<AgreementConfirmModal>().Close();
					ModalWindow.SetClose(modal);
		
					PlayerNameInputModalSetUp();
		        }, 
		        578, 
		        545, 
		        0, 
		        37);
		
	}
	
	// プレイヤー名登録モーダル作成
	void PlayerNameInputModalSetUp () {
        
		GameObject modal = ModalWindow.ModalObject(
				playerNameInputModal, 
				"Modal BG",
				"Modal Main");
        
        PlayerNameInputModal modalScript = modal.GetComponent<PlayerNameInputModal>();
		
        modalScript.GetComponent<PlayerNameInputModal>().TextSetting ("プレイヤー名", 
		                         "プレイヤー名を入力したあとに\nＯＫボタンを押してください\n※プレイヤー名はプレイ中でも変更できます",
		                         "キャンセル",
		                         "OK");
		
		modalScript.GetComponent<PlayerNameInputModal>().EventSetting(delegate(){

			if (buttonEventStop)
				return;

			ModalWindow.SetClose(modal);
			
			AgreementConfirmModalSetUp();
			
		},
		delegate() {

			if (buttonEventStop)
				return;
			

            if(modalScript.nameInputField.text == string.Empty)
            {
                ModalWindow.ModalOk("プレイヤー名未入力", "プレイヤー名を入力してください", null);
                return;
            }

			buttonEventStop = true;
			
			ConnectUsr1210(modalScript.nameInputField.text, delegate(NodeData response){

				buttonEventStop = false;

				if(response.result == 1 || response.result == 4)
				{
					ModalWindow.SetClose(modal);

					ModalWindow.ModalOk("新規登録成功", "ユーザー登録に成功しました", 
					                    delegate(){
											string sid = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
											Usr1110Done(sid);
					                    });
				}
				else
				{
					ModalWindow.ModalOk("新規登録失敗", "ユーザー登録に失敗しました\n入力されたプレイヤー名に\n不適切な文字列が含まれている可能性があります", null);
				}

				// サポートコードをキャッシュしておく
				EncryptedPlayerPrefs.SetString("support_code", response.support_code);
			});
		
		});
		
	}
	
	// USR1210接続メソッド
	void ConnectUsr1210(string someName, Action<NodeData> someSuccessAction) {
		
		var node_param = new Dictionary<string, object>()
		{
			{"code", "usr1210"},
			{"name", someName},
			{"platform_type", Config.PLATFORM == "iPhone" ? 1 : 2}
		};
		var body = new Dictionary<string, object>()
		{
			{"node_param", node_param}
		};
		
		NetworkManager.Instance.Connect<NodeData>(
			ConnectionCode.usr1210, body, Success => {
            	someSuccessAction.Invoke(Success);
			}, Failure => {
        	}
		);
	}
	
	// USR1240接続メソッド
	void ConnectUsr1240(string someId, string somePass, Action<NodeDataUSR1240> someSuccessAction) {
		
		var node_param = new Dictionary<string, object>()
		{
			{"code", "usr1240"},
			{"continue_code", someId},
			{"password", somePass},
			{"platform_type", Config.PLATFORM == "iPhone" ? 1 : 2}
		};
		var body = new Dictionary<string, object>()
		{
			{"node_param", node_param}
		};
		
		NetworkManager.Instance.Connect<NodeDataUSR1240>(
			ConnectionCode.usr1240, body, Success => {
            	someSuccessAction.Invoke(Success);
			}, Failure => {
        	}
		);
	}
}
