/*
 * Manages a stamp picker panel and the pop-up that shows a chosen stamp. Initialize hides both.
 * For the local human player only, SetPlayer loads the job's stamp sprites and registers this
 * object as the click receiver on the close area and on each stamp button. A click on a button
 * closes the panel and passes the button's 1-based slot number, which is also the stamp number, to
 * BattleMain.IActionStamp along with that stamp's group. ViewStamp reads the player's job, so
 * SetPlayer must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// バトルスタンプUI動作
///   バトルスタンプの表示/非表示/選択を管理
/// </summary>
public class BattleStampUI : MonoBehaviour, IPointerClick {
	[Header("表示スタンプ")]
	[Tooltip("枠 GameObject"), SerializeField]
	private GameObject stampWakuObject;
	[Tooltip("スタンプ Image"), SerializeField]
	private Image stampImage;

	[Header("選択スタンプ")]
	[Tooltip("背景 GameObject"), SerializeField]
	private GameObject stampsBGObject;
	[Tooltip("クローズタップ対象 GameObject"), SerializeField]
	private GameObject closeTapObject;
	[Tooltip("スタンプ GameObject List"), SerializeField]
	private List< GameObject > battleStampList;

	// Menu
	private bool isOpen = false;
	public bool IsOpen {
		get { return isOpen; }
	}
	private List< Vector3 > stampPositionList;
	private List< Sprite > stampSpriteList;

	// Battle
	private BattleMain.BattlePlayer player = null;
	private BattleMain battleMain = null;
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( BattleMain mainScript ) {
		battleMain = mainScript;
		gameObject.SetActive( true );
		isOpen = false;

		stampPositionList = new List< Vector3 >();

		stampWakuObject.transform.localScale = Vector3.zero;
		stampsBGObject.SetActive( false );

		foreach( var go in battleStampList ) {
			stampPositionList.Add( go.transform.localPosition );
		}
	}

	private void Start () {
	
	}

	public void SetPlayer( BattleMain.BattlePlayer player ) {
		// The player is stored even for NPC or enemy-data players, so ViewStamp can still pick
		// their job's image and voice.
		this.player = player;

		// NPCは何もしない
		if( !player.isThisSide ) {
			return;
		}
		if( player.enemyData != null ) {
			return;
		}

		// クローズエリアのオブジェクトにリスナーを追加
		UIPointerClickObject pco = (UIPointerClickObject)closeTapObject.GetComponent( typeof(UIPointerClickObject) );
		if( pco == null ) {
			pco = (UIPointerClickObject)closeTapObject.AddComponent( typeof(UIPointerClickObject) );
		}
		pco.pointerClick = this;

		// スタンプゾーンと自身のジョブからイメージセット
		int addNum = 1;
		foreach (var go in battleStampList ) {
			if( go != null ) {
				JOB_TYPE type = JOBSTATUS.JobDic [ player.jobCard.idNum ].JOB_TYPE;
				string imageName = BattleStamp.GetStampImageName( type, addNum );
				Image img = go.GetComponent<Image> ();
				img.sprite = SingletonMonoBehaviour<AssetBundleManager> .Instance.GetDataFromAssetBundle<Sprite> ( "job", imageName );

				UIPointerClickObject tableCpmponent = (UIPointerClickObject)go.GetComponent( typeof(UIPointerClickObject) );
				if( tableCpmponent == null ) {
					tableCpmponent = (UIPointerClickObject)go.AddComponent( typeof(UIPointerClickObject) );
				}
				tableCpmponent.pointerClick = this;
			}
			addNum++;
		}
	}

	/// <summary>
	/// スタンプ表示
	/// </summary>
	public void ViewStamp( int no ) {
		var transform = stampWakuObject.transform;

		// Clearing running tweens lets a new stamp restart the pop-up from zero scale instead of
		// overlapping an earlier one.
		var tweens = Go.tweensWithTarget( transform, true );
		if( tweens != null ) {
			foreach( var item in tweens ) {
	            item.destroy();
	        }
		}


		// 画像取得
		JOB_TYPE type = JOBSTATUS.JobDic [ player.jobCard.idNum ].JOB_TYPE;
		string imageName = BattleStamp.GetStampImageName( type, no );
		stampImage.sprite = SingletonMonoBehaviour<AssetBundleManager> .Instance.GetDataFromAssetBundle<Sprite> ( "job", imageName );

		// 音声
		string voiceKey = BattleStamp.GetStampVoiceKey( type, no );
		SingletonMonoBehaviour<SoundManager>.Instance.PlayVOICE( voiceKey, 0, false );

		// Tween
		float viewTime = 2.0f;

		transform.localScale = Vector3.zero;
		// 拡大
		GoTween scaleUpTween = new GoTween (transform, 0.2f, new GoTweenConfig().scale( Vector3.one ).setEaseType( GoEaseType.BackOut ));
		// 縮小
		GoTween scaleDownTween = new GoTween (transform, 0.2f, new GoTweenConfig().scale( Vector3.zero ));

		// 上記チェーン作成
		var chain = new GoTweenChain();
		// Pops in over 0.2 seconds with a BackOut overshoot, holds for 2 seconds, then shrinks
		// over 0.2 seconds; the chain runs at the battle time scale and removes itself when done.
		chain.append( scaleUpTween ).appendDelay( viewTime ).append( scaleDownTween );
		chain.autoRemoveOnComplete = true;

		chain.timeScale = BattleWait.timeScale;
		chain.play();
	}

	/// <summary>
	/// スタンプ選択画面表示を開く
	/// </summary>
	public void OpenStampSelect() {
		
		if( isOpen ) {
			// 開いている
			return;
		}

		isOpen = true;
		stampsBGObject.SetActive( true );

		var transform = stampsBGObject.transform;

		// Stopping tweens here also stops a close that is still in progress, so its shrink does
		// not continue over the reopened panel.
		var tweens = Go.tweensWithTarget( transform, true );
		if( tweens != null ) {
			foreach( var item in tweens ) {
	            item.destroy();
	        }
		}

		// The panel grows only vertically, from zero height to full height over 0.1 seconds.
		transform.localScale = new Vector3( 1, 0, 1 );
		GoTween scaleUpTween = new GoTween (transform, 0.1f, new GoTweenConfig().scale( Vector3.one ));

		Go.addTween( scaleUpTween );


	}

	/// <summary>
	/// スタンプ選択画面表示を閉じる
	/// </summary>
	public void CloseStampSelect() {

		if( !isOpen ) {
			// 閉じている
			return;
		}

		isOpen = false;

		var transform = stampsBGObject.transform;

		var tweens = Go.tweensWithTarget( transform, true );
		if( tweens != null ) {
			foreach( var item in tweens ) {
	            item.destroy();
	        }
		}

		GoTween scaleDownTween = new GoTween (transform, 0.1f, new GoTweenConfig().scale( new Vector3( 1, 0, 1 ) ));
		scaleDownTween.autoRemoveOnComplete = true;
		// The panel is deactivated only after the shrink completes, so it stays visible while
		// closing.
		scaleDownTween.setOnCompleteHandler ((action) =>
		{
			stampsBGObject.SetActive( false );
		});
		Go.addTween( scaleDownTween );
	}

	public void IClickObject( GameObject obj ) {
		bool flag = false;

		// クローズタップ部分
		if( closeTapObject == obj ) {
			CloseStampSelect ();
			return;
		}

		// スタンプ選択部分
		int selectNum = 1;
		// selectNum is the 1-based position of the clicked object in battleStampList. SetPlayer
		// used the same numbering for the images, and the same number is the stamp ID looked up
		// for its group.
		foreach (var go in battleStampList ) {
			if( go == obj ) {
				flag = true;
				break;
			}
			selectNum++;
		}
		if (flag) {
			CloseStampSelect ();
			battleMain.IActionStamp ( player,  selectNum, BattleStamp.StampDic [ selectNum ].group );
			return;
		}
	}
}
