/*
 * Maps the web API's item-type code strings to display labels shown to the player. The constants
 * hold those codes, and GetItemName switches on them to pick a label.
 */
using UnityEngine;
using System.Collections.Generic;



// =============================================
// 可突クラス webAPI用
// =============================================
public class ItemType
{
	public const string mGold = "GOLD";						// ゴールド
	public const string mCraftPoint = "CRAFT_POINT";		// エーテル
	public const string mChallengeTicket = "C_TICKET";		// チャレンジチケット
	public const string mGachaTicket = "G_TICKET";			// ガチャチケット
	public const string mCrystal = "CRYSTAL";				// ジェム
	public const string mCrystalShard = "CRYSTAL_SHARD";	// ジェムの欠片
	public const string mCard = "CARD";						// カード
	public const string mItem = "ITEM";						// アイテム

	private static Dictionary<string, int> itemOffsteDic;



	/// <summary>
	/// someItemId is read only for the card type, where it keys CardStatus.CardStatusDic to fetch
	/// that card's own name.
	/// </summary>
	public static string GetItemName(string someItemType, int someItemId = 0)
	{
		switch(someItemType)
		{
			case mGold:			return "ゴールド";
			case mCraftPoint:	return "エーテル";
			case mChallengeTicket:	return "チャレンジチケット";
			case mGachaTicket:		return "ガチャチケット";
			case mCrystal:			return "ジェム";
			case mCrystalShard:		return "ジェムの欠片";
			case mCard:				return CardStatus.CardStatusDic[someItemId].name;
			// Every item id shares this one generic label.
			case mItem:				return "アイテム";

			// An unknown type logs a warning and then falls through to return an empty string
			// rather than throwing.
			default:
				Debug.LogWarning("PresentType ： GetItemName ： Switch Case Not Found!!");
				break;
		}

		return System.String.Empty;
	}
}
