/*
 * Exposes a scroll item prefab, a store shelf prefab and the object that holds the shelves.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuShopSpecialDisplay : MonoBehaviour
{
	// Variables.
	public GameObject objPrefabScrollItem;
	public GameObject objPrefabStoreShelf;
	public GameObject objStoreShelfContent;
}
