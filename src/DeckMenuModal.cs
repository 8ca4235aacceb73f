/*
 * Per-slot deck menu opened by DeckPanel. Init labels the five buttons and wires them either to
 * the empty-slot actions (new, copy, auto, recipe load, starter deck) or to the actions on an
 * existing deck (edit, recipe issue, confirm, rename, delete). Each action either records the edit
 * mode, job and target deck id in UserData and switches to the deck edit scene, or opens a further
 * modal from a prefab held by Deckunitcontroller2 and passes it this menu's state. Jobtype,
 * Deckunitcontroller2 and the Selected properties are read only when a button is clicked, so the
 * opener may set them after Init.
 */
using PrideTor;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class DeckMenuModal : MonoBehaviour
{
    public DeckUnitController2 Deckunitcontroller2 { get; set; }

    [SerializeField]
    [TooltipAttribute("CostGraph")]
    [HeaderAttribute("コスト表示")]
    private CostGraph _costGraph;
    /// <summary>
    /// Exposes the serialized graph so DeckPanel can fill it with cost counts after opening the
    /// menu.
    /// </summary>
    public CostGraph Costgraph
    {
        get
        {
            return _costGraph;
        }
    }

    [SerializeField]
    [Header("メニューボタン"), Tooltip("List<GameObject>")]
    private List<GameObject> buttonObjectList = null;

    /// <summary>
    /// Labels for the five buttons in slot order; Init indexes them with the button index, so
    /// buttonObjectList must hold exactly five entries, since indices 0 to 4 are also wired
    /// directly.
    /// </summary>
    readonly string[] newStrings = { "新規デッキ作成", "デッキコピー", "おまかせ", "レシピ読み込み", "初期デッキ作成" };
    readonly string[] editStrings = { "デッキ編集", "レシピ発行", "デッキ確認", "デッキ名変更", "デッキ削除" };

    [SerializeField]
    [Tooltip("List<GameObject>")]
    [Header("閉じるボタン")]
    private Button closeButton;
    public JOB_TYPE Jobtype { get; set; }
    public int SelectedDeckID { get; set; }
    public string SelectedDeckName { get; set; }
    public Sprite SelectedLeaderSprite { get; set; }

    /// <summary>
    /// isNewDeck chooses the empty-slot button set when true and the existing-deck set when false;
    /// the close button is wired in both cases.
    /// </summary>
    public void Init(bool isNewDeck)
    {
        if (isNewDeck)
        {
            for (int i = 0; i < buttonObjectList.Count; i++)
            {
                buttonObjectList[i].transform.GetChild(0).GetComponent<Text>().text = newStrings[i];
            }
            buttonObjectList[0].GetComponent<Button>().onClick.AddListener(() => OnClickCreateNewButton());
            buttonObjectList[1].GetComponent<Button>().onClick.AddListener(() => OnClickCopyButton());
            buttonObjectList[2].GetComponent<Button>().onClick.AddListener(() => OnClickAutoButton());
            buttonObjectList[3].GetComponent<Button>().onClick.AddListener(() => OnClickRecipeButton());
            buttonObjectList[4].GetComponent<Button>().onClick.AddListener(() => OnClickDefaultButton());
        }
        else
        {
            for (int i = 0; i < buttonObjectList.Count; i++)
            {
                buttonObjectList[i].transform.GetChild(0).GetComponent<Text>().text = editStrings[i];
            }
            buttonObjectList[0].GetComponent<Button>().onClick.AddListener(() => OnClickDeckEditButton());
            buttonObjectList[1].GetComponent<Button>().onClick.AddListener(() => OnClickDeckRecipeButton());
            buttonObjectList[2].GetComponent<Button>().onClick.AddListener(() => OnClickDeckCheckButton());
            buttonObjectList[3].GetComponent<Button>().onClick.AddListener(() => OnClickDeckRenameButton());
            buttonObjectList[4].GetComponent<Button>().onClick.AddListener(() => OnClickDeckDeleteButton());
        }
        closeButton.onClick.AddListener(OnClickCloseButton);
    }

    //閉じるボタン処理
    public void OnClickCloseButton()
    {
        ModalWindow.SetClose(gameObject);
    }

    //新規デッキ処理
    private void OnClickCreateNewButton()
    {
        // DeckEditType 0 with an id from GetUnusedDeckID targets a new slot; the edit button uses
        // the same type with the selected deck's id, and the auto and starter buttons use types 1
        // and 2.
        SingletonMonoBehaviour<UserData>.Instance.DeckEditType = 0;
        SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = Jobtype;
        SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = Deckunitcontroller2.GetUnusedDeckID();
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.DECKEDIT, true);
    }

    //おまかせデッキ処理
    private void OnClickAutoButton()
    {
        SingletonMonoBehaviour<UserData>.Instance.DeckEditType = 1;
        SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = Jobtype;
        SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = Deckunitcontroller2.GetUnusedDeckID();
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.DECKEDIT, true);
    }

    //デッキコピー処理
    private void OnClickCopyButton()
    {
        var prefab = Deckunitcontroller2.CopyModalPrefab;
        var modalObject = ModalWindow.ModalObject(prefab, "Modal BG", "Modal Main", null, null);
        var copyPopup = modalObject.GetComponent<CopyOriginPopup>();
        // Maps the job to its row in Jobnode: NINJA 1, ELF 2, PRIEST 3, and FIGHTER or any other
        // value 0.
        int jobIndex = 0;
        switch (Jobtype)
        {
            case JOB_TYPE.NINJA:
                jobIndex = 1;
                break;
            case JOB_TYPE.ELF:
                jobIndex = 2;
                break;
            case JOB_TYPE.PRIEST:
                jobIndex = 3;
                break;
        }
        int NodeIndex = 0;
        // Scans the job's three slots and fills copy panels in order with each slot whose id is
        // 200 or more, so used decks pack to the front; for ids 0, 250, 210 panel 0 gets 250 and
        // panel 1 gets 210.
        for (int i = 0; i < 3; i++)
        {
            if (Deckunitcontroller2.Jobnode[jobIndex].DeckID[i] >= 200)
            {
                copyPopup.Decknamepanel[NodeIndex].gameObject.SetActive(true);
                copyPopup.Decknamepanel[NodeIndex].Deckunitcontroller2 = Deckunitcontroller2;
                copyPopup.Decknamepanel[NodeIndex].menuModal = this;
                copyPopup.Decknamepanel[NodeIndex].Copyoriginpopup = copyPopup;
                copyPopup.Decknamepanel[NodeIndex].DeckID = Deckunitcontroller2.Jobnode[jobIndex].DeckID[i];
                copyPopup.Decknamepanel[NodeIndex].DeckName.text = Deckunitcontroller2.Jobnode[jobIndex].DeckName[i].text;
                Button btn = copyPopup.Decknamepanel[NodeIndex].GetComponent<Button>();
                // XOR with true inverts the flag, so a panel can be clicked only while the slot's
                // LeaderShadow object is inactive.
                btn.interactable = (true ^ Deckunitcontroller2.Jobnode[jobIndex].LeaderShadow[i].gameObject.activeSelf);
                copyPopup.Decknamepanel[NodeIndex].LeaderGraphic.sprite = Deckunitcontroller2.Jobnode[jobIndex].LeaderGraphic[i].sprite;
                NodeIndex++;
            }
        }
        // Panels from the first unfilled index up to index one are hidden.
        for (int i = NodeIndex; i < 2; i++)
        {
            copyPopup.Decknamepanel[i].gameObject.SetActive(false);
        }

    }

    //レシピ入力ボタン処理
    private void OnClickRecipeButton()
    {
        var prefab = Deckunitcontroller2.RecipeModalPrefab;
        var modalObject = ModalWindow.ModalObject(prefab, "Modal BG", "Modal Main", null, null);
        // Passes the job and controller to the recipe input popup; no deck id is given because
        // this is an empty-slot action.
        var recipeInputPopup = modalObject.GetComponent<RecipeInputPopup>();
        recipeInputPopup.Jobtype = Jobtype;
        recipeInputPopup.Deckunitcontroller2 = Deckunitcontroller2;
    }

    //初期デッキ処理
    private void OnClickDefaultButton()
    {
        SingletonMonoBehaviour<UserData>.Instance.DeckEditType = 2;
        SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = Jobtype;
        SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = Deckunitcontroller2.GetUnusedDeckID();
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.DECKEDIT, true);
    }

    //デッキ名変更処理
    private void OnClickDeckRenameButton()
    {
        var prefab = Deckunitcontroller2.RenameModalPrefab;
        var modalObject = ModalWindow.ModalObject(prefab, "Modal BG", "Modal Main", null, null);
        var popup = modalObject.GetComponent<RenamePopup>();
        popup.DeckID = SelectedDeckID;
        popup.Jobtype = Jobtype;
        popup.NameOrigin = SelectedDeckName;
        popup.Deckunitcontroller2 = Deckunitcontroller2;
        popup.menuModal = this;
    }

    //デッキ編集処理
    private void OnClickDeckEditButton()
    {
        SingletonMonoBehaviour<UserData>.Instance.DeckEditType = 0;
        SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = Jobtype;
        SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = SelectedDeckID;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.DECKEDIT, true);
    }

    //レシピ発行
    private void OnClickDeckRecipeButton()
    {
        // A recipe is issued only when the deck's NowCardNumber is at least ten; otherwise an
        // OK-only error modal is shown and no request is sent.
        if (SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == SelectedDeckID).NowCardNumber() >= 10)
        {
            RCP1210Done(SelectedDeckID);
        }
        else
        {
            ModalWindow.ModalOk("レシピ発行エラー", "デッキに必要な枚数が\nセットされていません。", null);
        }
    }

    private void OnClickDeckCheckButton()
    {
        // CreateDeckList must run after the modal is instantiated, since it fills that instance's
        // slots from SelectedDeckID.
        var prefab = Deckunitcontroller2.ConfirmationModalPrefab;
        var modalObject = ModalWindow.ModalObject(prefab, "Modal BG", "Modal Main", null, null);
        var confirmation = modalObject.GetComponent<DeckConfirmation>();
        confirmation.CreateDeckList(SelectedDeckID);
    }

    //デッキ削除処理
    private void OnClickDeckDeleteButton()
    {
        var prefab = Deckunitcontroller2.DeleteModalPrefab;
        var modalObject = ModalWindow.ModalObject(prefab, "Modal BG", "Modal Main", null, null);
        var popup = modalObject.GetComponent<DeckDeleteCheckPopup>();
        popup.Deckunitcontroller2 = Deckunitcontroller2;
        popup.menuModal = this;
        popup.DeckID = SelectedDeckID;
        // The name comes from the cached deck data rather than SelectedDeckName, and setting
        // DeckName_OR writes it into the popup's label.
        popup.DeckName_OR = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == SelectedDeckID).deck_name;
        popup.LeaderImage.sprite = SelectedLeaderSprite;
    }

    //レシピ発行処理(完了)
    private void RCP1210Done(int deckID)
    {
        Debug.Log("Rcp1210 Done!!");
        var node_param = new Dictionary<string, object>()
                    {
                        {"code", "rcp1210"},
                        { "deck_id", deckID }
                    };
        var send_parameters = new Dictionary<string, object>() { { "node_param", node_param } };
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataRCP1210>(ConnectionCode.rcp1210, send_parameters,
            Success =>
            {
                // A result of 3 is logged and dropped with no popup; any other result opens the
                // recipe popup and stores recipe_id both in its text and in
                // RecpeIDSetter.RecipeidStatic.
                if (Success.result == 3)
                {
                    Debug.Log("Error");
                    return;
                }

                var prefab = Deckunitcontroller2.CreateModalPrefab;
                var modalObject = ModalWindow.ModalObject(prefab, "Modal BG", "Modal Main", null, null);
                var popup = modalObject.GetComponent<RecipeCreatePopup>();
                popup.RecipeID.text = Success.recipe_id;
                RecpeIDSetter.RecipeidStatic = Success.recipe_id;
            }, true);
    }
}
