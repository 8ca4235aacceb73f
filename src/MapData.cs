/*
 * Stores rows of map symbol data (id, name, image, map position, page id) as a list inside a
 * ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class MapData
{
    public int SYMBOL_ID;
    public string NAME;
    public string IMAGE;
    public int MAP_X;
    public int MAP_Y;
    public int PAGE_ID;
}

public class CSVMapData : ScriptableObject
{
    public List<MapData> mapData;
}
