/*
 * Declares the serialized references SceneController uses to switch screens: the parent that holds
 * the current screen, one prefab per screen, the footer prefab, and the canvas and image used for
 * the fade. The transition logic in the other part of this partial class instantiates one of these
 * prefabs under SceneRootObject for each transition. The footer is built from footerPrefab and
 * parented to SceneControllerCanvas, which also serves as the container for modal dialogs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// シーン遷移操作
/// </summary>
public partial class SceneController : SingletonMonoBehaviour<SceneController>
{
    // +++++変数+++++

    #region シーンスクリプトPrefab

    /// <summary>
    /// このスクリプトの配下にシーンをInstantiateする
    /// </summary>
    [SerializeField, HeaderAttribute("このオブジェクトの下にシーンが来る"), Tooltip("GameObject")]
    private GameObject SceneRootObject;


    /// <summary>
    /// 各シーンのprefab
    /// </summary>
    [HeaderAttribute("各シーンの Prefab"), SerializeField, Tooltip("スプラッシュ Prefab")]
    private GameObject LogoScene;

    /// <summary>
    /// Each of these prefabs is instantiated by exactly one SceneName case in NextSceneCoroutine
    /// and renamed there.
    /// </summary>
    [SerializeField, Tooltip("ログイン Prefab")]
    private GameObject LoginScene;

    [SerializeField, Tooltip("タイトル Prefab")]
    private GameObject TitleScene;

    [SerializeField, Tooltip("メインメニュー Prefab")]
    private GameObject MainPageScene;

    [SerializeField, Tooltip("クエスト Prefab")]
    private GameObject QuestScene;

    [SerializeField, Tooltip("アリーナ Prefab")]
    private GameObject ArcadeScene;

    [SerializeField, Tooltip("バトル Prefab")]
    private GameObject BattleScene;

    [SerializeField, Tooltip("デッキ編集 Prefab")]
    private GameObject DeckEditScene;

    [SerializeField, Tooltip("カード育成 Prefab")]
    private GameObject CardManagementScene;

    [SerializeField, Tooltip("ストーリー再生シーン Prefab")]
    private GameObject StoryPlayBackScene;

    [SerializeField, Tooltip("ガチャシーン Prefab")]
    private GameObject GachaScene;

    [SerializeField, Tooltip("メニューシーン Prefab")]
    private GameObject MenuScene;

    [SerializeField, Tooltip("ログインボーナス Prefab")]
    private GameObject LoginBonus;

    [SerializeField, Tooltip("チュートリアル Prefab")]
    private GameObject TutorialScene;

    /// <summary>
    /// Instantiated for SceneName.STORYTEST and named "StoryTest".
    /// </summary>
    [SerializeField, Tooltip("ストーリー再生テスト Prefab")]
    private GameObject Storytest;

    #endregion

    #region フッター
    /// <summary>
    /// フッターのPrefab
    /// </summary>
    [SerializeField, HeaderAttribute("フッター"), Tooltip("Prefab")]
    private GameObject footerPrefab;

    /// <summary>
    /// フッターの生成先
    /// </summary>
    private GameObject footer;

    #endregion



    /// <summary>
    /// シーンをフェード中のGameobject
    /// </summary>
    [SerializeField,HeaderAttribute("シーン遷移"),Tooltip("GameObject")]
    private GameObject SceneControllerCanvas;

    /// <summary>
    /// シーンをフェード中のImageObject
    /// </summary>
     [SerializeField, Tooltip("Image")]
     private GameObject SceneFadeObject;
    /// <summary>
    /// シーンをフェード中のImageObjectの画像
    /// </summary>
    private Image SceneFadeImage;

    /// <summary>
    /// シーンのフェード時間
    /// </summary>
    private float fadeTime = 0.2f;


}
