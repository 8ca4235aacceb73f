/*
 * Drives a modal in which the player picks a filter, a sort key, an order and a keyword for a list
 * of cards. Every button writes its choice straight into the shared SortManager.sortDetail, and
 * the highlight images are then redrawn from the lists that sortDetail returns. Init wires the
 * buttons. Decision stores the keyword, runs SortManager.Sort on the cards passed to Init, sets
 * the run flag and then triggers Close. Close calls DataUpdate(true) and then the caller's
 * callback, after which the caller reads the result through GetSortRunFlag and
 * GetSortAfterCardDataList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SortModal : MonoBehaviour
{
	[SerializeField]
	private Button btnFilterAll;
	
	[SerializeField]
	private Image imgFilterAll;
	
	[SerializeField]
	private Button btnFilter2Below;
	
	[SerializeField]
	private Image imgFilter2Below;
	
	[SerializeField]
	private Button btnFilter3;
	
	[SerializeField]
	private Image imgFilter3;
	
	[SerializeField]
	private Button btnFilter4;
	
	[SerializeField]
	private Image imgFilter4;
	
	[SerializeField]
	private Button btnFilter5;
	
	[SerializeField]
	private Image imgFilter5;
	
	[SerializeField]
	private Button btnFilter6Over;

	[SerializeField]
	private Image imgFilter6Over;

	[SerializeField]
	private Button btnStateRare;
	
	[SerializeField]
	private Image imgStateRare;
	
	[SerializeField]
	private Button btnStateTime;
	
	[SerializeField]
	private Image imgStateTime;
	
	[SerializeField]
	private Button btnStateLevel;
	
	[SerializeField]
	private Image imgStateLevel;
	
	[SerializeField]
	private Button btnStateAtk;
	
	[SerializeField]
	private Image imgStateAtk;
	
	[SerializeField]
	private Button btnStateHp;
	
	[SerializeField]
	private Image imgStateHp;

    [SerializeField]
    private InputField inputFieldForKeyword;

    [SerializeField]
    private Button btnOrderAscend;

    [SerializeField]
    private Image imgOrderAscend;

    [SerializeField]
    private Button btnOrderDescend;

    [SerializeField]
    private Image imgOrderDescend;

    [SerializeField]
    private Button btnClose;

    [SerializeField]
    private Button btnReset;

    [SerializeField]
    private Button btnDecision;

    /// <summary>ソート処理が行われたか調べるフラグ</summary>
    private bool flagSortRun = false;

    /// <summary>ソート完了後のデータ配列</summary>
    private List<CardStatus> sortAfterCardDataList = new List<CardStatus>();

    /// <summary>
    /// The card list is captured by the Decision listener and sorted only when Decision is pressed.
    /// If the modal is closed without deciding, the run flag stays false and the result list is
    /// left as it was.
    /// </summary>
    public void Init(List<CardStatus> someRequestCardData, Action someCloseEvent)
    {
        btnDecision.onClick.AddListener(() =>
        {
            // キーワード登録
            SortManager.sortDetail.SetKeyword( inputFieldForKeyword.text );
            // ソート処理呼び出し
            sortAfterCardDataList = SortManager.Sort( someRequestCardData );

            // ソート処理が行われた合図
            flagSortRun = true;

            // 閉じる際に保存
            btnClose.onClick.Invoke();
        } );

        // This listener also runs when the player closes without deciding, so choices made in the
        // modal still reach DataUpdate(true).
        btnClose.onClick.AddListener( () =>
        {
            SortManager.sortDetail.DataUpdate( true );

            someCloseEvent();
        } );

        // ボタンイベント付加
        ButtonEventSetting();

        // 保存されたデータがあればボタンの色を黄色にする
        ColorSettingFilterButton( SortManager.sortDetail.GetFilter() );

        // The list overloads read fixed indices, so GetState must return at least five entries, in
        // the order Rare, Time, Level, Atk, Hp.
        ColorSettingStateButton( SortManager.sortDetail.GetState() );

        ColorSettingOrderButton( SortManager.sortDetail.GetOrder() );

        // Shows the keyword saved in sortDetail, so reopening the modal restores the earlier text.
        inputFieldForKeyword.text = SortManager.sortDetail.GetKeyword();
    }

    /// <summary>
    /// ボタンイベント
    /// </summary>
    private void ButtonEventSetting()
    {
        btnReset.onClick.AddListener( () =>
        {
            // The buttons only change sortDetail; nothing is sorted until Decision is pressed.
            Reset();
        } );

        btnFilterAll.onClick.AddListener( () =>
        {
            SetFilter( SortManager.Filter.All );
        } );

        btnFilter2Below.onClick.AddListener( () =>
        {
            SetFilter( SortManager.Filter.Filter2Below );
        } );

        btnFilter3.onClick.AddListener( () =>
        {
            SetFilter( SortManager.Filter.Filter3 );
        } );

        btnFilter4.onClick.AddListener( () =>
        {
            SetFilter( SortManager.Filter.Filter4 );
        } );

        btnFilter5.onClick.AddListener( () =>
        {
            SetFilter( SortManager.Filter.Filter5 );
        } );

        btnFilter6Over.onClick.AddListener( () =>
        {
            SetFilter( SortManager.Filter.Filter6Over );
        } );

        btnStateRare.onClick.AddListener( () =>
        {
            SetState( SortManager.State.Rare );
        } );

        btnStateTime.onClick.AddListener( () =>
        {
            SetState( SortManager.State.Time );
        } );

        btnStateLevel.onClick.AddListener( () =>
        {
            SetState( SortManager.State.Level );
        } );

        btnStateAtk.onClick.AddListener( () =>
        {
            SetState( SortManager.State.Atk );
        } );

        btnStateHp.onClick.AddListener( () =>
        {
            // The Hp button maps to SortManager.State.Def, while its highlight image is
            // imgStateHp.
            SetState( SortManager.State.Def );
        } );

        btnOrderAscend.onClick.AddListener( () =>
        {
            SetOrder( SortManager.Order.Ascend );
        } );

        btnOrderDescend.onClick.AddListener( () =>
        {
            SetOrder( SortManager.Order.Descend );
        } );
    }

    /// <summary>
    /// フィルターの装飾化処理
    /// </summary>
    private void ColorSettingFilterButton( bool someOnOrOff )
    {
        // Shows or hides all six filter highlights together.
        imgFilterAll.gameObject.SetActive( someOnOrOff ? true : false );
        imgFilter2Below.gameObject.SetActive( someOnOrOff ? true : false );
        imgFilter3.gameObject.SetActive( someOnOrOff ? true : false );
        imgFilter4.gameObject.SetActive( someOnOrOff ? true : false );
        imgFilter5.gameObject.SetActive( someOnOrOff ? true : false );
        imgFilter6Over.gameObject.SetActive( someOnOrOff ? true : false );
    }

    /// <summary>
    /// フィルターの装飾化処理
    /// </summary>
    /// <param name="someActiveList"></param>
    private void ColorSettingFilterButton( List<bool> someActiveList )
    {
        // The index order must match the buttons: 0 All, 1 2Below, 2 Filter3, 3 Filter4, 4
        // Filter5, 5 6Over. A list shorter than six throws ArgumentOutOfRangeException.
        imgFilterAll.gameObject.SetActive( someActiveList[0] ? true : false );
        imgFilter2Below.gameObject.SetActive( someActiveList[1] ? true : false );
        imgFilter3.gameObject.SetActive( someActiveList[2] ? true : false );
        imgFilter4.gameObject.SetActive( someActiveList[3] ? true : false );
        imgFilter5.gameObject.SetActive( someActiveList[4] ? true : false );
        imgFilter6Over.gameObject.SetActive( someActiveList[5] ? true : false );
    }

    /// <summary>
    /// 並び替えリストの装飾化処理
    /// </summary>
    /// <param name="someOnOrOff"></param>
    private void ColorSettingStateButton( bool someOnOrOff )
    {
        // Shows or hides all five sort-key highlights together.
        imgStateRare.gameObject.SetActive( someOnOrOff ? true : false );
        imgStateTime.gameObject.SetActive( someOnOrOff ? true : false );
        imgStateLevel.gameObject.SetActive( someOnOrOff ? true : false );
        imgStateAtk.gameObject.SetActive( someOnOrOff ? true : false );
        imgStateHp.gameObject.SetActive( someOnOrOff ? true : false );
    }

    /// <summary>
    /// 並び替えリストの装飾化処理
    /// </summary>
    /// <param name="someActiveList"></param>
    private void ColorSettingStateButton( List<bool> someActiveList )
    {
        // Indices are 0 Rare, 1 Time, 2 Level, 3 Atk and 4 Hp, so the list needs at least five
        // entries.
        imgStateRare.gameObject.SetActive( someActiveList[0] ? true : false );
        imgStateTime.gameObject.SetActive( someActiveList[1] ? true : false );
        imgStateLevel.gameObject.SetActive( someActiveList[2] ? true : false );
        imgStateAtk.gameObject.SetActive( someActiveList[3] ? true : false );
        imgStateHp.gameObject.SetActive( someActiveList[4] ? true : false );
    }

    /// <summary>
    /// 並び方リストの装飾化処理
    /// </summary>
    /// <param name="someOnOrOff"></param>
    private void ColorSettingOrderButton( bool someOnOrOff )
    {
        // Shows or hides both order highlights together.
        imgOrderAscend.gameObject.SetActive( someOnOrOff ? true : false );
        imgOrderDescend.gameObject.SetActive( someOnOrOff ? true : false );
    }

    /// <summary>
    /// 並び方リストの装飾化処理
    /// </summary>
    /// <param name="someActiveList"></param>
    private void ColorSettingOrderButton( List<bool> someActiveList )
    {
        // Index 0 is ascending and 1 is descending.
        imgOrderAscend.gameObject.SetActive( someActiveList[0] ? true : false );
        imgOrderDescend.gameObject.SetActive( someActiveList[1] ? true : false );
    }

    /// <summary>
    /// フィルター設定処理
    /// </summary>
    /// <param name="someFilter"></param>
    private void SetFilter( SortManager.Filter someFilter )
    {
        // The bool returned by sortDetail decides whether the filter highlights are redrawn; when
        // it is false they keep their current look.
        if( SortManager.sortDetail.SetFilter( someFilter ) )
        {
            ColorSettingFilterButton( SortManager.sortDetail.GetFilter() );
        }
    }

    /// <summary>
    /// 並び替え設定処理
    /// </summary>
    /// <param name="someState"></param>
    private void SetState( SortManager.State someState )
    {
        // The sort-key highlights are redrawn only when sortDetail accepts the change.
        if( SortManager.sortDetail.SetState( someState ) )
        {
            ColorSettingStateButton( SortManager.sortDetail.GetState() );
        }
    }

    /// <summary>
    /// 並び方設定処理
    /// </summary>
    /// <param name="someOrder"></param>
    private void SetOrder( SortManager.Order someOrder )
    {
        // The order highlights are redrawn only when sortDetail accepts the change.
        if( SortManager.sortDetail.SetOrder( someOrder ) )
        {
            ColorSettingOrderButton( SortManager.sortDetail.GetOrder() );
        }
    }

    /// <summary>
    /// リセット処理
    /// </summary>
    private void Reset()
    {
        // After sortDetail is reset, all three groups are redrawn from its new state. The text box
        // is cleared here directly, and the keyword is written back to sortDetail only when
        // Decision is pressed.
        SortManager.sortDetail.Reset();
        ColorSettingFilterButton( SortManager.sortDetail.GetFilter() );
        ColorSettingStateButton( SortManager.sortDetail.GetState() );
        ColorSettingOrderButton( SortManager.sortDetail.GetOrder() );
        inputFieldForKeyword.text = string.Empty;
    }

    /// <summary>
    /// ソート完了したデータを取得
    /// </summary>
    /// <returns></returns>
    public List<CardStatus> GetSortAfterCardDataList()
    {
        // Returns the list from the last Decision, or the initial empty list if Decision has not
        // been pressed.
        return sortAfterCardDataList;
    }

    /// <summary>
    /// ソート処理が行われたか取得
    /// </summary>
    /// <returns></returns>
    public bool GetSortRunFlag()
    {
        // Becomes true after a Decision and is never set back to false in this class.
        return flagSortRun;
    }
}
