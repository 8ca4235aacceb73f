/*
 * Holds one story row (page, command and two string parameters) and the asset that keeps all rows
 * of a CSV.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

#region JSON

[Serializable]
public class StoryData
{
	/// <summary>ページ</summary>
	public int page;
	
	/// <summary>命令</summary>
	public STORY_COMMAND command;
	
	/// <summary>パラメータ１</summary>
	public string P1;
	
	/// <summary>パラメータ２</summary>
	public string P2;
}

#endregion // JSON

public class CSVStoryData : ScriptableObject
{
	public List<StoryData> storyData;
}
