/*
 * Builds one page of a quest map. Init loads the page's background sprite, sizes the given
 * MapRoot's content to it and registers this component under the page ID in the controller's page
 * dictionary. It then places an icon for each map entry of that page up to the quest's current
 * symbol and joins the icons already passed with dotted routes. Questmaincontroller must be
 * assigned before Init runs, because Init writes the page ID and the dictionary entry through it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// マップ
public class MapParts : MonoBehaviour
{
    [SerializeField] private Image MapGraphic;  //マップ背景
    [SerializeField] private RectTransform Mapicon;  //マップのアイコンのプレファブ
    [SerializeField] private GameObject content;   //icon登録先
    [SerializeField] private GameObject RootDot;  //ルートラインで使用する点
    public QuestMainController Questmaincontroller;
    private Sprite mapSprite;  //マップ背景画像
    private int pageID = 1;  //マップのページ番号

    //マップ背景を取得
    public Sprite GetMapSprite
    {
        get { return mapSprite; }
    }

    //マップのページ番号を取得
    public int GetPageID
    {
        get { return pageID; }
    }

    //アイコンの登録など
    public void Init(QuestData qstData, MapRoot mapRoot)
    {
        //----------マップ素材セット----------
        var SpriteKey = "quest_bg_map" + qstData.PAGE_ID.ToString("D2");
        mapSprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", SpriteKey);
        MapGraphic.sprite = mapSprite;
        // The sprite's native size is set first because its sizeDelta is then copied to the route
        // content, so the content area matches the image.
        MapGraphic.SetNativeSize();
        MapGraphic.transform.localPosition = new Vector3(320f, 0f);  //マップの位置調整
        //ルートノードのサイズを調整
        mapRoot.GetContent.GetComponent<RectTransform>().sizeDelta = MapGraphic.GetComponent<RectTransform>().sizeDelta;

        //クエストに設定されているページIDなどを保持する変数に記録しておく
        pageID = qstData.PAGE_ID;
        Questmaincontroller.NowPageID = pageID;  //クエスト用の編成に使用するため、クエストコントローラーのページIDを記憶

        //ページごとに生成したマップの情報をDictionaryに保持する
        if (!Questmaincontroller.GetPageMapDataDic.ContainsKey(qstData.PAGE_ID))
        {
            Questmaincontroller.GetPageMapDataDic.Add(qstData.PAGE_ID, this);
        }
        else
        {
            // Removing and then adding replaces the map object stored for a page that is built
            // again, so the dictionary holds only the latest one.
            Questmaincontroller.GetPageMapDataDic.Remove(qstData.PAGE_ID);
            Questmaincontroller.GetPageMapDataDic.Add(qstData.PAGE_ID, this);
        }

        CSVMapData mapCSVData = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVMapData>("csv", "map");
        List<MapData> MapIconDataList = new List<MapData>();

        //マップアイコンの配置情報をリスト化
        foreach (MapData mapData in MAPSTATUS.MapDic.Values)
        {
            if (mapData.PAGE_ID == qstData.PAGE_ID)
            {
                if (mapData.SYMBOL_ID <= qstData.SYMBOL_ID)
                {
                    MapIconDataList.Add(mapData);
                }
                else
                {
                    // Breaking ends the whole scan at the first entry of this page beyond the
                    // current SYMBOL_ID, so no later entry, of any page, is looked at.
                    break;
                }
            }
        }

        //マップアイコンの数だけ回す
        for (int i = 0; i < MapIconDataList.Count; i++)
        {
            var MapData = MapIconDataList[i];
            var mapicon = Instantiate(Mapicon);
            mapicon.SetParent(content.transform, false);
            mapicon.anchoredPosition = new Vector3((float)MapData.MAP_X, (float)MapData.MAP_Y);
            //アイコンの初期化 引数(自身のMapDataと現在のSYMBOL_ID)
            MapIcon GetMapIcon = mapicon.GetComponent<MapIcon>();
            GetMapIcon.Questmaincontroller = Questmaincontroller;
            GetMapIcon.Init(MapData, qstData.SYMBOL_ID);

            //ルートの生成
            if (MapIconDataList.Count >= 2 && MapData.SYMBOL_ID < qstData.SYMBOL_ID)
            {
                //Icon座標同士をつなげルートを作っていく
                if (i + 1 > MapIconDataList.Count - 1)
                {
                    // The last icon in the list has no next icon to join, so no route starts from
                    // it.
                    break;
                }
                    
                // With icons for symbols 1, 2 and 3 and current symbol 3, Route0 joins icons 1 and
                // 2 and Route1 joins 2 and 3.
                GameObject routeLayer = new GameObject("Route" + i);
                routeLayer.transform.SetParent(content.transform, false);
                MapRoute GetMapRoute = routeLayer.AddComponent<MapRoute>();
                //引数(自身のアイコンの座標、ターゲットのアイコン座標、線の長さ、線の間隔、点の直径、点の元)
                GetMapRoute.Init(new Vector2((float)MapData.MAP_X, (float)MapData.MAP_Y), new Vector2((float)MapIconDataList[i + 1].MAP_X, (float)MapIconDataList[i + 1].MAP_Y), 29f, 29f, 30f, RootDot);
            }
        }
    }
}
