/*
 * Loads the memory world rows from the "memory_world" asset in the "csv" bundle on first access.
 * They are kept in a static list that every later read of MemoryWorld returns unchanged.
 */
using System.Collections.Generic;

[System.Serializable]
public class MemoryWorldData
{
	public int memory_id;
	public string genre_type;
	public string memory_name;
}

public class CSVMemoryWorldData : UnityEngine.ScriptableObject
{
	public List<MemoryWorldData> memoryworldData;
}
public class WORLDMEMORYSTATUS
{
	private static List<MemoryWorldData> _MemoryWorld;
	public static List<MemoryWorldData> MemoryWorld
	{
		get
		{
			if (_MemoryWorld == null)
			{
				_MemoryWorld = new List<MemoryWorldData>();

				CSVMemoryWorldData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVMemoryWorldData>("csv", "memory_world");
				foreach(MemoryWorldData cdata in data.memoryworldData)
				{
					// The rows are added as the same objects the asset holds, in their original
					// order.
					_MemoryWorld.Add(cdata);
				}
			}
			return _MemoryWorld;
		}
	}
}
