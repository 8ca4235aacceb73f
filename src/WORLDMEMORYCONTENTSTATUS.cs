/*
 * Loads the memory world content rows from the "memory_world_content" asset in the "csv" bundle
 * the first time MemoryWorldContent is read. The rows are cached in a static list, in the asset's
 * order, and every later read returns that same list.
 */
using System.Collections.Generic;

[System.Serializable]
public class MemoryWorldContentData
{
	public int content_id;
	public int memory_id;
	public int content_order;
	public int open_quest_id;
	public string content_detail;
	public int reward_group;
}

public class CSVMemoryWorldContentData : UnityEngine.ScriptableObject
{
	public List<MemoryWorldContentData> memoryworldcontentData;
}
public class WORLDMEMORYCONTENTSTATUS
{
	private static List<MemoryWorldContentData> _MemoryWorldContent;
	public static List<MemoryWorldContentData> MemoryWorldContent
	{
		get
		{
			if (_MemoryWorldContent == null)
			{
				_MemoryWorldContent = new List<MemoryWorldContentData>();

				// The asset is fetched only while the cache is null, so after the first load it is
				// never read again, even if the list came out empty.
				CSVMemoryWorldContentData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVMemoryWorldContentData>("csv", "memory_world_content");
				foreach(MemoryWorldContentData cdata in data.memoryworldcontentData)
				{
					_MemoryWorldContent.Add(cdata);
				}
			}
			return _MemoryWorldContent;
		}
	}
}
