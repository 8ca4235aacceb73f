/*
 * Holds a result code, a Status (act_first, job id, player, index, def and two charge values),
 * hand and deck cards, an EnemyStatus and an int seed. Hand and deck each wrap a list whose
 * elements hold a single card, so a card is reached through the list element's card property. Hand
 * cards (Card) carry an index, card id and level, while deck cards (Card2) carry card id, level
 * and premium but no index.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataQST1210
{
	public int result { get; set; }

	public Status status { get; set; }

	public HandCards hand_cards { get; set; }

	public DeckCards deck_cards { get; set; }

	public EnemyStatus enemy_status { get; set; }

	public int seed { get; set; }
}

public class Status
{
	public int act_first { get; set; }

	public int job_id { get; set; }

	public int player { get; set; }

	public int index { get; set; }

	public int def { get; set; }

	public int charge1 { get; set; }

	public int charge2 { get; set; }
}

public class Card
{
	public int index { get; set; }

	public int card_id { get; set; }

	public int lv { get; set; }
}

public class Cardarray
{
	public Card card { get; set; }
}

public class HandCards
{
	public List<Cardarray> cardarray { get; set; }
}

public class Card2
{
	public int card_id { get; set; }

	public int lv { get; set; }

	public int premium { get; set; }
}

public class Cardarray2
{
	public Card2 card { get; set; }
}

public class DeckCards
{
	public List<Cardarray2> cardarray { get; set; }
}

public class EnemyStatus
{
	public int player { get; set; }

	public int enemy_id { get; set; }

	public int index { get; set; }

	public int def { get; set; }
}
