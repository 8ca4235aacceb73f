/*
 * Plays a story chapter one page at a time. For each page, text rows become hidden copies of
 * textPrefab stacked about the centre. Each tap on the background, which reaches IClickObject
 * through UIPointerClickObject, moves storyNextStep forward one step. The steps show the rows in
 * order, then the cursor, then fade the text out, then load the next page. An empty page or the
 * skip button leads to EndProc, which stops the sound, removes the text and sends qst1220 before
 * moving to the quest scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class StoryMain : SceneRoot, IPointerClick
{
	[SerializeField, Header("背景"), Tooltip("Image")] 
	private Image mainBGImage;

	[SerializeField, Header("テキスト"), Tooltip("GameObject")] 
	private GameObject textPrefab;
	
	[SerializeField, Header("読み取り完了アイコン"), Tooltip("ページ送り StoryIconCursor")] 
	private StoryIconCursor storyIconCursor;
	
	[SerializeField, Header("ストーリーのスキップボタン"), Tooltip("スキップ Button")] 
	private Button allSkipBtn;
	
	/// <summary>
	/// True when the scene opens without a UserData object; Start then loads the asset bundles by
	/// itself.
	/// </summary>
	private bool isUnitTest;
	
	private int storyStep;
	
	private int storyPage;
	
	private class StoryDataObject
	{
		public StoryData data;
		public GameObject gameObject;
		public RectTransform rect;
		public Text messageText;
		public string voiceKey;
		
		public StoryDataObject(StoryData storyData, GameObject textObject)
		{
			data = storyData;
			gameObject = textObject;
			rect = textObject.GetComponent<RectTransform>();
			messageText = textObject.GetComponent<Text>();
		}
		
		public StoryDataObject(StoryData storyData)
		{
			data = storyData;
		}
	}
	
	private List<StoryDataObject> storyObjectList;
	
	private UIPointerClickObject uiClick;

    void Awake()
    {
		if (!GameObject.Find("UserData")) {
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UserData"));
			go.name = "UserData";
			// In this standalone case the story index is set to 1.
			SingletonMonoBehaviour<UserData>.Instance.StoryIndex = 1;
			SingletonMonoBehaviour<SoundManager>.Instance.Init();
			isUnitTest = true;
		}
	}

	public override IEnumerator SceneStart()
	{
		yield return StartCoroutine (Initialize ());
	}

	public override IEnumerator SceneEnd()
	{
		yield return null;
	}

	/// <summary>
	/// In the normal flow Start does nothing and SceneStart runs Initialize. In standalone mode all
	/// bundles load first, the sounds are registered, and then Initialize runs.
	/// </summary>
	IEnumerator Start()
	{
		if (isUnitTest) {
			SingletonMonoBehaviour<AssetBundleManager>.Instance.IsLocalTest = true;
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.DownloadAssetBundleCoroutine());
			
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("csv"));
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("text"));
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("card"));
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("job"));
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("enemy"));
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("image"));
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("bgm"));
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("se"));
			yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("voice"));
			
			SingletonMonoBehaviour<SoundManager>.Instance.AddSoundsFromAssetBundle();

			yield return StartCoroutine (Initialize ());
		}
	}

    private IEnumerator Initialize()
    {
	    allSkipBtn.onClick.AddListener(EndProc);
	    
		// The page coroutine is started but not awaited, so SceneStart finishes straight away.
		StartCoroutine(setstoryPage(1, true));
        yield break;
    }
    
    
    private IEnumerator setstoryPage(int page, bool isInit = false)
    {
    	storyPage = page;
    	// A step of -1 means no row has been shown yet, so the first storyNextStep skips the
    	// completion part and moves on to row 0.
    	storyStep = -1;
    	
    	List<StoryData> dataList = Story.StoryDataListPage(SingletonMonoBehaviour<UserData>.Instance.StoryIndex.ToString(), storyPage);
    	if(dataList.Count == 0)
    	{
    		EndProc();
    		yield break;
    	}
    	
    	Text mainText = textPrefab.GetComponent<Text>();
    	
    	
    	// The gap between text blocks is twice the font size times the line spacing; for example,
    	// font size 30 with spacing 1 gives a 60-unit gap.
    	float LineHeight = mainText.fontSize * mainText.lineSpacing * 2.0f;
    	float textsHeight = 0;
    	Transform textRootTrans = textPrefab.transform.parent;
    	storyObjectList = new List<StoryDataObject>();
    	for(int i=0; i<dataList.Count; i++)
    	{
    		StoryDataObject storyObject;
    		switch(dataList[i].command)
    		{
    		case STORY_COMMAND.VOICE_TEXT:
    			storyObject = new StoryDataObject(dataList[i], GameObject.Instantiate(textPrefab));
    			storyObject.rect.SetParent(textRootTrans, false);
    			storyObject.gameObject.SetActive(true);
    			storyObject.voiceKey = dataList[i].P1;
    			storyObject.messageText.text = dataList[i].P2;
    			storyObject.messageText.color = new Color(1,1,1,0);
    			float textHeight = storyObject .messageText.preferredHeight;
    			storyObject.rect.sizeDelta = new Vector2(storyObject.rect.sizeDelta.x, textHeight);
    			
    			
    			storyObjectList.Add(storyObject);
    			
    			textsHeight += textHeight;
    			// The gap is added after every row except the page's last one, whatever the later
    			// rows' commands are.
    			if(i + 1 < dataList.Count)
    			{
    				textsHeight += LineHeight;
    			}
    			break;
    			
    		default:
    			storyObject = new StoryDataObject(dataList[i]);
    			storyObjectList.Add(storyObject);
    			break;
    		}
    	}
    	
    	//後はテキストの位置を配置しなおす
    	Vector2 pos = new Vector2(0, textsHeight/2.0f);
    	// The block starts at half its total height and steps downwards. For example, two 40-high
    	// texts with a 60 gap total 140, so the first sits at y 70 and the second at y -30.
    	foreach(StoryDataObject storyObject in storyObjectList)
    	{
    		if(storyObject.data.command == STORY_COMMAND.VOICE_TEXT)
    		{
    			storyObject.rect.localPosition = pos;
    			pos.y -= storyObject.rect.sizeDelta.y + LineHeight;
    		}
    	}
    	
    	uiClick = (UIPointerClickObject)mainBGImage.gameObject.GetComponent(typeof(UIPointerClickObject));
		if (!uiClick)
		{
			uiClick = (UIPointerClickObject)mainBGImage.gameObject.AddComponent(typeof(UIPointerClickObject));
		}
		// storyNextStep rewrites clickTime at every step, using the tween length and, for text,
		// the voice length as well.
		uiClick.pointerClick = this;
		uiClick.clickTime = 0;
    	
    	
    	storyNextStep();
    }
    
    private void storyNextStep()
    {
    	// A tap while the current row is still animating completes its tween at once, so the text
    	// or the background jumps to its final colour before the next row starts.
    	if(0 <= storyStep && storyStep < storyObjectList.Count)
    	{
    		StoryDataObject storyObject = storyObjectList[storyStep];
    		if(storyObject.data.command == STORY_COMMAND.VOICE_TEXT)
    		{
    			List<GoTween> goTweens = Go.tweensWithTarget(storyObject.messageText);
    			if(goTweens != null)
    			{
    				foreach(GoTween tween in goTweens)
    				{
    					tween.complete();
    				}
    			}
    		}
    		else if(storyObject.data.command == STORY_COMMAND.IMAGE)
    		{
    			List<GoTween> goTweens = Go.tweensWithTarget(mainBGImage);
    			if(goTweens != null)
    			{
    				foreach(GoTween tween in goTweens)
    				{
    					tween.complete();
    				}
    			}
    		}
    	}
    	storyStep ++;
    	if(storyStep < storyObjectList.Count)
    	{
    		StoryDataObject storyObject = storyObjectList[storyStep];
    		switch(storyObject.data.command)
    		{
    		case STORY_COMMAND.VOICE_TEXT:
    			{
    				float param = 1.0f;
    				GoTween tween = new GoTween(storyObject.messageText, param, new GoTweenConfig().colorProp("color", new Color(1,1,1,1)));
    				Go.addTween(tween);
    				float voiceTime = 0;
    				if(storyObject.voiceKey != null && storyObject.voiceKey.Length > 0)
    				{
    					// ひとつしかなかったのでストップ
    					SingletonMonoBehaviour<SoundManager>.Instance.StopVOICE();
    					voiceTime = SingletonMonoBehaviour<SoundManager>.Instance.getPlayTimeVice(storyObject.voiceKey);
    					SingletonMonoBehaviour<SoundManager>.Instance.PlayVOICE(storyObject.voiceKey, 0, false);
    				}
    				// For example, a 3.2s voice gives 3.7, and a row with no voice gives 1.5.
    				uiClick.clickTime = Mathf.Max(param, voiceTime) + 0.5f;
    			}
    			break;
    			
    		// A BGM row chains straight on, so a music row does not take a tap.
    		case STORY_COMMAND.BGM:
    			{
    				string strKey = storyObject.data.P1;
    				SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(strKey, 0, true);
    				// 次へ
    				storyNextStep();
    			}
    			break;
    		case STORY_COMMAND.IMAGE:
    			{
    				string strKey = storyObject.data.P1;
    				Color color = Color.white;
	    			// P2 gives the colour that the background tweens to over one second.
	    			ColorUtility.TryParseHtmlString(storyObject.data.P2, out color);
    				mainBGImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", strKey);
    				float param = 1.0f;
    				GoTween tween = new GoTween(mainBGImage, param, new GoTweenConfig().colorProp("color", color));
    				Go.addTween(tween);
    				uiClick.clickTime = param;
    			}
    			break;
    		}
    	}
    	else if(storyStep == storyObjectList.Count)
    	{
    		// One step past the last row shows the cursor and waits for a tap.
    		storyIconCursor.FadeInPlay();
    		uiClick.clickTime = 0;
    	}
    	else if(storyStep == storyObjectList.Count + 1)
    	{
    		// The next tap fades every text on the page to transparent over one second.
    		storyIconCursor.FadeOutStop();
    		float param = 1.0f;
    		
    		foreach(StoryDataObject storyObject in storyObjectList)
    		{
    			if(storyObject.data.command == STORY_COMMAND.VOICE_TEXT)
    			{
    				GoTween tween = new GoTween(storyObject.messageText, param, new GoTweenConfig().colorProp("color", new Color(1,1,1,0)));
    				Go.addTween(tween);
    			}
    		}
    		uiClick.clickTime = param;
    	}
    	else
    	{
    		// The tap after that destroys the texts and loads the next page; if that page is
    		// empty, the story ends.
    		DeleteObject();
    		SingletonMonoBehaviour<SoundManager>.Instance.StopVOICE();
    		StartCoroutine(setstoryPage(storyPage + 1));
    	}
    }
    
	/// <summary>
	/// Called by UIPointerClickObject when the background is tapped.
	/// </summary>
	public void IClickObject(GameObject obj){
		storyNextStep();
	}
	
	
	private void DeleteObject()
	{
		// Only text rows own GameObjects, so their pending tweens are destroyed before the objects
		// themselves.
		foreach(StoryDataObject storyObject in storyObjectList)
    	{
    		if(storyObject.data.command == STORY_COMMAND.VOICE_TEXT)
			{
				List<GoTween> goTweens = Go.tweensWithTarget(storyObject.messageText);
				if(goTweens != null)
				{
					foreach(GoTween tween in goTweens)
					{
						tween.destroy();
					}
				}
				Destroy(storyObject.gameObject);
    		}
    	}
	}
	
	/// <summary>
	/// Used both by the skip button and when a page has no rows.
	/// </summary>
	private void EndProc(){
		// サウンドを全部止める
		SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(true);
		SingletonMonoBehaviour<SoundManager>.Instance.StopVOICE();
		
		DeleteObject();
		storyIconCursor.Delete();
		
		ConnectQst1220();
	}
	
	/// <summary>
	/// qst1220
	/// </summary>
	private void ConnectQst1220()
	{
		Debug.Log("QST1220 Done!!");
		
		Dictionary<string, object> node_param = new Dictionary<string, object>()
		{
			{"code", "qst1220"},
			{"win",0}
		};
		
		Dictionary<string, object> args = new Dictionary<string, object>()
		{
			{"node_param",node_param}
		};

		// On success the cleared quest id goes to the hard or normal field according to IsHard,
		// IsClear is set to 3, and the quest scene loads.
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataQST1220Dash>(
			ConnectionCode.qst1220, 
			args, 
			delegate(NodeDataQST1220Dash Success) {
				
				NodeDataQST1220Dash data = Success;
				if(SingletonMonoBehaviour<UserData>.Instance.IsHard){
					SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard = data.clear_quest_id;
				}else{
					SingletonMonoBehaviour<UserData>.Instance.ClearQuestID = data.clear_quest_id;
				}
			  
	    		SingletonMonoBehaviour<UserData>.Instance.IsClear = 3;
				SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene (SceneName.QUEST, true);
				
			}, 
			true
		);
	}
}
