/*
 * Init sets up each icon from its MapData. It loads the sprite by name from the image asset bundle
 * and shows the marker when this is the area in progress. A tap stores the area's symbol id in
 * UserData and asks Questmaincontroller, which must be set beforehand, to show the episode list.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マップ上のエリアのアイコン。タップでそのエリアのエピソード一覧 (StoryCheck) を開く
/// </summary>
public class MapIcon : MonoBehaviour
{
    [SerializeField] private Image iconImg;     //アイコン画像
    [SerializeField] private Text nameText;     //エリア名
    [SerializeField] private GameObject newIcon;  //進行中のエリアの印
    [SerializeField] private Button iconBtn;
    public QuestMainController Questmaincontroller { get; set; }
    private int symbolID;

    void Awake()
    {
        iconBtn.onClick.AddListener(PushIconBtn);
    }

    //引数(自身のMapDataと現在のSYMBOL_ID)
    public void Init(MapData mapData, int nowSymbolID)
    {
        symbolID = mapData.SYMBOL_ID;
        gameObject.name = "MapIcon" + symbolID;
        iconImg.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", mapData.IMAGE);
        nameText.text = mapData.NAME;
        newIcon.SetActive(mapData.SYMBOL_ID == nowSymbolID);
    }

    private void PushIconBtn()
    {
        SingletonMonoBehaviour<UserData>.Instance.SelectedSymbolID = symbolID;
        Questmaincontroller.ShowStoryCheck(symbolID);
    }
}
