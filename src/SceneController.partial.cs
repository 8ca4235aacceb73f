/*
 * Drives screen transitions for the single SceneController. Start prepares the frame rate, the
 * UserData object, the hidden footer and the fade image, then requests the LOGO screen.
 * NextSceneCoroutine runs each transition over several frames. It fades to black, lets the old
 * screen's SceneRoot finish, destroys it, clears effects and modals, reloads asset bundles for
 * footer screens, instantiates the new prefab, waits for its SceneStart and then fades back in.
 * The footer's button lock is set at the start of every transition and released at the end only
 * for footer screens.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// シーンコントローラー(移動，フェード，初期化など)
/// </summary>
public partial class SceneController : SingletonMonoBehaviour<SceneController>
{

    // +++++プロパティ+++++

    /// <summary>
    /// シーンのフェード時間のAccessor
    /// </summary>
    public float FadeTime
    {
        // Exposed so other code can match the 0.2 s used by the scene fade.
        get { return this.fadeTime; }
    }

    /// <summary>
    /// フッターのAccessor
    /// </summary>
    public GameObject Footer
    {
        get { return this.footer; }
    }

    /// <summary>
    /// ModalWindowのTransformContainor
    /// </summary>
    public Transform ModalTransform
    {
        // Modals, the footer and the fade image all share this canvas, so their sibling order
        // decides which one draws on top.
        get { return SceneControllerCanvas.transform; }
    }

    /// <summary>
    /// SceneFadeImage is fetched before GotoNextScene because the LOGO transition runs without a
    /// fade and can reach the fade image in the same frame, before its first yield.
    /// </summary>
    void Start()
	{
        // アプリケーションの動作フレームレートの設定（ゲームのリズムが変わるため60Hzにする設定）
        Application.targetFrameRate = 60;


        // Instantiate appends "(Clone)" to the name. The rename makes later Find("UserData") calls
        // see this object, so only one copy is created.
        if (GameObject.Find("UserData") == null) {
            var userdataPrefab = (GameObject)Resources.Load ("UserData");
            GameObject userData = (GameObject)Instantiate(userdataPrefab);
            userData.name = "UserData";
        }




        // シーンコントローラー上にFooterボタンを生成
        footer = GameObject.Instantiate(footerPrefab) as GameObject;

        // 親を設定し、インスタンス
        footer.transform.SetParent(SceneControllerCanvas.transform,false);

        // フッターの機能初期化
        footer.GetComponent<FooterVer2>().Init( FooterVer2.ButtonType.None);

        // このFooterは一度消しておく
        footer.SetActive( false);

        // シーンをフェードするイメージオブジェクトを取得
        SceneFadeImage = SceneFadeObject.GetComponent<Image>();

        // 次のロゴシーンに移る
        GotoNextScene(SceneName.LOGO,false);
    }

    /// <summary>
    /// Empty per-frame hook.
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// 引数で指定したシーンにFooterの表示非表示を選択する
    /// </summary>
    /// <returns>表示するシーンかを真偽値で返す</returns>
    private bool SetFooterScene(SceneName scene)
    {
        // The footer is shown only for ARCADE, CARDMANEGEMENT, MAINPAGE, QUEST, GACHA and MENU,
        // and each of those re-inits it with its own ButtonType. Every other scene returns false
        // and leaves the footer's previous setup untouched.
        bool isFooter = false;

        switch (scene)
        {
            case SceneName.ARCADE:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Arcade);
                isFooter = true;
                break;

            case SceneName.CARDMANEGEMENT:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Synthesis);
                isFooter = true;
                break;

            case SceneName.MAINPAGE:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Main);
                isFooter = true;
                break;

            case SceneName.QUEST:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Quest);
                isFooter = true;
                break;

            case SceneName.GACHA:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Gacha);
                isFooter = true;
                break;

            case SceneName.MENU:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Menu);
                isFooter = true;
                break;
            default:
                break;
        }

        return isFooter;
    }

    /// <summary>
    /// AssetBundleを再読み込み
    /// </summary>
    private IEnumerator reloadAssetBundle()
    {
        // すでにメモリにあるバンドルは一旦アンロードする  
        AssetBundleManager.Instance.UnloadAssetBundle("card");
        // The four bundles are unloaded first and then loaded one at a time. Each yield waits for
        // one load to finish before the next starts.
        AssetBundleManager.Instance.UnloadAssetBundle("job");
        AssetBundleManager.Instance.UnloadAssetBundle("enemy");
        AssetBundleManager.Instance.UnloadAssetBundle("image");
        
        // 非同期でそれぞれのAssetBundleを再読み込み
        yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("card"));
        yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("job"));
        yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("enemy"));
        yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("image"));
    }

    /// <summary>
    /// 次のシーンのコルーチンに飛ぶ
    /// </summary>
    /// <param name="nextscene">移動するシーンの名前（今回はEnumで定義したSceneNameクラスからの選択式）</param>
    /// <param name="isFade">シーン遷移の終始にフェードアニメーションを入れるかの真偽</param>
    public void GotoNextScene(SceneName nextscene, bool isFade = true)
    {
        // Returns at once, while the transition continues over later frames in the coroutine.
        StartCoroutine(NextSceneCoroutine(nextscene, isFade));
    }

    /// <summary>
    /// 次のシーンに飛べるメソッド
    /// </summary>
    private IEnumerator NextSceneCoroutine(SceneName nextscene, bool isFade)
    {
        // 次のシーンに合わせてフッター更新
        var isFooter = SetFooterScene(nextscene);

        // フッターのボタン系を停止
        footer.GetComponent<FooterVer2>().flagFooterButtonStop = true;

        // フッターの表示が切り替わる場合はFadeSceneを一番上にする
        if (footer.activeSelf != isFooter) {
            // In uGUI the last sibling draws on top. When the footer is about to appear or
            // disappear, the fade covers it so the change is hidden; otherwise the fade goes below
            // the footer and the footer stays visible during the transition.
            SceneFadeObject.transform.SetAsLastSibling();
        }
        else {
            SceneFadeObject.transform.SetAsFirstSibling();
        }

        // フェードの非同期処理
        if (isFade) {
            // フェード用画像を表示する
            SceneFadeImage.enabled = true;

            // ImageのColorを変更(透明 → 黒)
            SceneFadeImage.color = new Color(0, 0, 0, 0);

            // アニメーションを実行登録
            Go.addTween(new GoTween(SceneFadeImage, fadeTime, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 1))));

            // フェードタイムを終わった待機
            yield return new WaitForSeconds(fadeTime);
        }

        //シーンの終了処理(Destroyする前にやらないと 終了処理が完了しないため
        SceneRoot endRoot = SceneRootObject.GetComponentInChildren<SceneRoot>();        

        //Logoシーンでは何もせずnullになるので、nullチェックしてある
        if ( endRoot != null) {
            // The old screen's SceneEnd must complete before its objects are destroyed below.
            yield return StartCoroutine( endRoot.SceneEnd());
        }

        // シーンスクリプトオブジェクトSceneRootObject内の子要素をすべて削除するイテレーション
        foreach (Transform tfChild in SceneRootObject.transform) {
            // Destroy takes effect at the end of the frame, so the old screen's objects still
            // exist until the coroutine's next wait.
            Destroy(tfChild.gameObject);
        }

        // Called before the new screen is built.
        EffectController.removeInstance();

        // Leftover dialogs are removed without running their actions, so none carries over into
        // the next screen.
        ModalWindow.removeAllModal();


        // フッターのあるシーンだけアセットバンドルを再読み込みする
        if (isFooter) {
            // Only footer screens reload the bundles, and the new screen is not created until the
            // reload finishes.
            yield return StartCoroutine(reloadAssetBundle());
        }


        // 使ってない不必要なアセットを破棄する
        Resources.UnloadUnusedAssets();
        // Unused assets are released first, then a managed collection runs, both while the screen
        // is covered.
        GC.Collect();


        // フッターの表示を切り替える
        footer.SetActive(isFooter);
        
        
        
        // Set for ARCADE, CARDMANEGEMENT, DECKEDIT, MAINPAGE, QUEST, GACHA and MENU. DECKEDIT gets
        // the music even though it has no footer.
        bool isPlayMainBGM = false;

        // 引数で入ってきたシーン移動に合わせてシーンを生成する
        GameObject nextsceneobject = null;
        // Each scene's instance is renamed so that it has a fixed name without the "(Clone)"
        // suffix. A SceneName with no case here leaves nextsceneobject null.
        switch (nextscene)
        {
            case SceneName.LOGO:
                nextsceneobject = Instantiate(LogoScene) as GameObject;
                nextsceneobject.name = "Logo";
                break;
            case SceneName.ARCADE:
                nextsceneobject = Instantiate(ArcadeScene) as GameObject;
                nextsceneobject.name = "Arcade";
                isPlayMainBGM = true;
                break;
            case SceneName.TITLE:
                nextsceneobject = Instantiate(TitleScene) as GameObject;
                nextsceneobject.name = "Title";
                break;
            case SceneName.BATTLE:
                nextsceneobject = Instantiate(BattleScene) as GameObject;
                nextsceneobject.name = "BattleMain";
                break;
            case SceneName.CARDMANEGEMENT:
                nextsceneobject = Instantiate(CardManagementScene) as GameObject;
                nextsceneobject.name = "CardManagement";
                isPlayMainBGM = true;
                break;
            case SceneName.DECKEDIT:
                nextsceneobject = Instantiate(DeckEditScene) as GameObject;
                nextsceneobject.name = "DeckEdit";
                isPlayMainBGM = true;
                break;
            case SceneName.LOGIN:
                nextsceneobject = Instantiate(LoginScene) as GameObject;
                nextsceneobject.name = "LoginScene";
                break;
            case SceneName.MAINPAGE:
                nextsceneobject = Instantiate(MainPageScene) as GameObject;
                nextsceneobject.name = "MainPage";
                isPlayMainBGM = true;
                break;
            case SceneName.QUEST:
                nextsceneobject = Instantiate(QuestScene) as GameObject;
                nextsceneobject.name = "Quest";
                isPlayMainBGM = true;
                break;
            case SceneName.STORYPLAYBACK:
                nextsceneobject = Instantiate(StoryPlayBackScene) as GameObject;
                nextsceneobject.name = "StoryPlayBack";
                break;
            case SceneName.GACHA:
                nextsceneobject = Instantiate(GachaScene) as GameObject;
                nextsceneobject.name = "Gacha";
                isPlayMainBGM = true;
                break;
            case SceneName.MENU:
                nextsceneobject = Instantiate(MenuScene) as GameObject;
                nextsceneobject.name = "menu";
                isPlayMainBGM = true;
                break;
            case SceneName.LOGINBONUS:
                nextsceneobject = Instantiate(LoginBonus) as GameObject;
                nextsceneobject.name = "LoginBonus";
                break;
            case SceneName.TUTORIAL:
                nextsceneobject = Instantiate(TutorialScene) as GameObject;
                nextsceneobject.name = "Tutorial";
                break;
            case SceneName.STORYTEST:
                nextsceneobject = Instantiate(Storytest) as GameObject;
                nextsceneobject.name = "StoryTest";
                break;
            default:
                break;
        }


        if (isPlayMainBGM) {
            // The same BGM id is requested for every scene that sets isPlayMainBGM.
            SoundManager.Instance.PlayBGM( "bgm001", 0, true);
        }


        if (nextsceneobject != null) {
            // Passing false for worldPositionStays keeps the prefab's local layout inside the
            // scene root.
            nextsceneobject.transform.SetParent(SceneRootObject.transform, false);
        }



        // シーンの開始処理(初期化とかをシーンが始まる前に終わらせるため)
        SceneRoot startRoot = nextsceneobject.GetComponentInChildren<SceneRoot>();
        if (startRoot != null) {
            // The new screen's SceneStart finishes while the screen is still covered, before the
            // fade back to transparent begins.
            yield return StartCoroutine(startRoot.SceneStart());
        }


        // フェードの非同期処理
        if (isFade) {
            // Imageを黒から透明へ戻す
            Go.addTween(new GoTween(SceneFadeImage, fadeTime, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0))));

            // フェード時間の間待機
            yield return new WaitForSeconds(fadeTime);
            // フェード用画像を非表示にする
            SceneFadeImage.enabled = false;

        }else {
            // フェード用画像を非表示にする
            SceneFadeImage.enabled = false;
        }

        // フッターボタンを動かせる
        if(isFooter) {
            // Footer buttons are unlocked only for footer scenes. For other scenes the lock stays
            // on while the footer is hidden, until a later transition into a footer scene clears
            // it.
            footer.GetComponent<FooterVer2>().flagFooterButtonStop = false;
        }
    }
}
