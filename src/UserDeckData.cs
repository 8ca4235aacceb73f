/*
 * Holds one deck. NowCardNumber counts the filled slots of card_map, treating 0 as an empty slot.
 */
using System.Collections.Generic;

/// <summary>
/// デッキ (card_map はカードの index、空きは 0)
/// </summary>
public class UserDeckData
{
	public int deck_id { get; set; }

	public string deck_name { get; set; }

	public int deck_type { get; set; }

	public int job_id { get; set; }

	public int leader_id { get; set; }

	public List<int> card_map { get; set; }

	/// <summary>
	/// デッキに入っているカードの枚数
	/// </summary>
	public int NowCardNumber()
	{
		// Example: card_map [5, 0, 12] gives 2, and a null map gives 0.
		return card_map == null ? 0 : card_map.FindAll(x => x > 0).Count;
	}
}
