/*
 * Defines the commands a story row can carry and reads the rows of one page out of a CSV asset. It
 * also animates the bobbing cursor icon that appears once a page has been fully shown; the icon
 * loops until it is told to stop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリーの命令 (StoryData.command)
/// </summary>
public enum STORY_COMMAND
{
	BGM,
	IMAGE,
	VOICE_TEXT
}

/// <summary>
/// ストーリー処理用
/// </summary>
public class Story
{
	/// <summary>
	/// Loads the named CSV asset from the "csv" bundle on every call. It returns only the rows
	/// whose page equals the requested page, kept in file order; a page with no rows gives an empty
	/// list.
	/// </summary>
	public static List<StoryData> StoryDataListPage(string name, int page)
	{
		CSVStoryData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVStoryData>("csv", name);
		
		List<StoryData> mainList = new List<StoryData>();
		foreach(var line in data.storyData)
		{
			if(page == line.page)
			{
				mainList.Add(line);
			}
		}
		
		return mainList;
	}
}

/// <summary>
/// ストーリー ります君が動くアレです
/// </summary>
public class StoryIconCursor : MonoBehaviour {

	[SerializeField] Image cursorIconImg;
	
	Vector3 pos;
	
	GoTweenChain tween;
	
	//Idは「ねんねしな」のフラグ
	bool isStop;
	
	public void FadeInPlay()
	{
		isStop = false;
		
		gameObject.SetActive(true);
		// The current local position becomes the rest point that every bob cycle and the fade-out
		// measure from.
		pos = gameObject.transform.localPosition;
		// The colour is made clear so that the first tween of each cycle fades the icon in.
		cursorIconImg.color = Color.clear;
		
		StartAnim();
	}
	
	private void StartAnim()
	{
		//削除処理
		DeleteTween();
		tween = new GoTweenChain();
		
		// One cycle fades to white over 0.2s, moves to 15 units below the rest point over 0.9s,
		// moves to 15 above it over 0.8s and then waits 0.1s. Targets are absolute offsets from
		// pos, so repeated cycles do not drift.
		tween.append(Go.to(cursorIconImg, 0.2f, new GoTweenConfig().colorProp("color", Color.white, false)))
		.append( 
			Go.to(gameObject.transform, 0.9f,
				new GoTweenConfig()
				.localPosition(new Vector3(pos.x, pos.y-15, pos.z),false))
		)
		.append( 
			Go.to(gameObject.transform, 0.8f,
				new GoTweenConfig()
				.localPosition(new Vector3(pos.x, pos.y+15, pos.z),false))
		)
		.appendDelay(0.1f)
		.setOnCompleteHandler((cmp) =>
		{
			DeleteTween();
			// The loop restarts itself only while no stop has been requested.
			if(isStop)return;
			StartAnim();
		});
		tween.play();
	}
	
	public void FadeOutStop()
	{
		// Setting the flag first stops the running chain from starting another cycle; after the
		// 0.3s fade the icon is hidden and put back at its rest point.
		isStop = true;
		
		Go.to(cursorIconImg, 0.3f, new GoTweenConfig().colorProp("color", Color.clear, false))
		.setOnCompleteHandler((cmp) =>
		{
			gameObject.SetActive(false);
			gameObject.transform.localPosition = pos;
			DeleteTween();
		});
	}
	
	public void Delete()
	{
		// Stops the loop at once, without fading or hiding the icon.
		isStop = true;
		DeleteTween();
	}
	
	private void DeleteTween()
	{
		if(tween != null)
		{
			tween.destroy();
			tween = null;
		}
	}

}
