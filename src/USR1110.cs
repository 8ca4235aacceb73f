/*
 * Plain property classes for the login reply. NodeData holds the player's profile, progress and
 * currency as ints and strings, and lists of owned cards, decks, items, job data and unlocked
 * challenges, using the item types defined here along with UserDeckData and UserJobData.
 */
using System.Collections.Generic;

/// <summary>
/// usr1110 (ログイン) の node_data
/// </summary>
public class NodeData
{
	public int result { get; set; }

	public string support_code { get; set; }

	public string guid { get; set; }

	public string name { get; set; }

	public int lid { get; set; }

	public int login { get; set; }

	public string user_code { get; set; }

	public int clear_quest_id { get; set; }

	public int clear_quest_id_difficulty_01 { get; set; }

	/// <summary>
	/// Same field name that TutorialMain reads from the qst1220 reply into UserData.TutorialCount.
	/// </summary>
	public int tutorial_count { get; set; }

	public int lv { get; set; }

	public int exp { get; set; }

	public int gold { get; set; }

	public int deck_display { get; set; }

	/// <summary>
	/// No property here has an initializer, so a list the reply does not fill stays null and should
	/// be checked before iterating.
	/// </summary>
	public List<UserCardData> user_card_data { get; set; }

	public List<UserDeckData> user_deck_data { get; set; }

	public List<UserItemData> user_item_data { get; set; }

	public List<UserJobData> user_job_data { get; set; }

	public List<UserChallengeData> user_challenge_data { get; set; }
}

/// <summary>
/// 所持カード
/// </summary>
public class UserCardData
{
	public int card_id { get; set; }

	public int card_lv { get; set; }

	public int index { get; set; }

	public int premium { get; set; }

	public int num { get; set; }

	public int favorite { get; set; }
}

/// <summary>
/// 所持アイテム
/// </summary>
public class UserItemData
{
	public int item_id { get; set; }

	public int num { get; set; }
}

/// <summary>
/// チャレンジクエストの開放状況
/// </summary>
public class UserChallengeData
{
	public int challenge_id { get; set; }

	public int quest_id { get; set; }
}
