// Game server stand-in: decks, recipes, cards (level-up, sell, lock, craft) and profiles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class Codes
	{
		// published recipes (rcp1210), shared by all players: recipe_id → {job_id, leader_id (a card id), card_list}
		static readonly Dictionary<string, JsonObject> recipes = new Dictionary<string, JsonObject>();

		// the dec12x0 answer (NodeDataDEC1240): result, the whole deck list and the chosen deck
		static object Decks(Player p, int someResult) => new { result = someResult, user_deck_data = p.user_deck_data, deck_display = p.deck_display };

		// a new deck with an id of 200 or more: at most 3 per job (DeckUnitController2)
		static bool DeckRoom(Player p, int someDeckId, int someJobId) => someDeckId < 200 || p.user_deck_data.Count(d => Data.Int(d, "deck_id") >= 200 && Data.Int(d, "job_id") / 10 == someJobId / 10) < 3;

		// dec1210: saves (or makes) a deck; card_map holds card indexes, unknown ones become empty (0); 3 = no room for a new deck
		static object SaveDeck(Player p, JsonElement q)
		{
			int id = Num(q, "deck_id"), job = Num(q, "job_id");
			JsonObject deck = p.Deck(id);
			if (deck == null && !DeckRoom(p, id, job)) return Decks(p, 3);
			if (deck == null) p.user_deck_data.Add(deck = new JsonObject { ["deck_id"] = id, ["deck_type"] = id >= 200 ? 2 : 0, ["deck_name"] = "新規デッキ" });
			deck["deck_name"] = Program.Str(q, "name") ?? Data.Text(deck, "deck_name");
			deck["job_id"] = job;
			deck["card_map"] = new JsonArray(Ints(q, "card_map", null).Select(i => (JsonNode)(p.CardAt(i) != null ? i : 0)).ToArray());
			deck["leader_id"] = p.CardAt(Num(q, "leader_id")) != null ? Num(q, "leader_id") : 0;
			if (p.Deck(p.deck_display) == null) p.deck_display = id;
			return Decks(p, 1);
		}

		// dec1220: copies src_deck_id to an unused dst_deck_id; 3 = no such deck, id taken or no room
		static object CopyDeck(Player p, JsonElement q)
		{
			JsonObject from = p.Deck(Num(q, "src_deck_id"));
			int id = Num(q, "dst_deck_id");
			if (from == null || p.Deck(id) != null || !DeckRoom(p, id, Data.Int(from, "job_id"))) return Decks(p, 3);
			JsonObject copy = (JsonObject)from.DeepClone();
			copy["deck_id"] = id;
			copy["deck_type"] = id >= 200 ? 2 : Data.Int(from, "deck_type");
			p.user_deck_data.Add(copy);
			return Decks(p, 1);
		}

		// dec1230 {deck_id, name} (RenamePopup): 3 = no such deck or no name
		static object RenameDeck(Player p, JsonElement q)
		{
			string name = Program.Str(q, "name") ?? Program.Str(q, "deck_name");
			if (p.Deck(Num(q, "deck_id")) is not JsonObject deck || string.IsNullOrEmpty(name)) return Decks(p, 3);
			deck["deck_name"] = name;
			return Decks(p, 1);
		}

		// dec1240: deletes a deck; the chosen deck moves to the first one left
		static object DeleteDeck(Player p, JsonElement q)
		{
			if (!p.user_deck_data.Remove(p.Deck(Num(q, "deck_id")))) return Decks(p, 3);
			if (p.Deck(p.deck_display) == null) p.deck_display = p.user_deck_data.Select(d => Data.Int(d, "deck_id")).FirstOrDefault();
			return Decks(p, 1);
		}

		// rcp1210: publishes a deck as a recipe code; 3 = no such deck or no cards in it
		static object PublishRecipe(Player p, JsonElement q)
		{
			JsonObject deck = p.Deck(Num(q, "deck_id"));
			List<JsonObject> cards = p.DeckCards(deck);
			if (cards.Count == 0) return new { result = 3, recipe_id = string.Empty };
			string id = Player.RandomCode(8);
			recipes[id] = new JsonObject
			{
				["job_id"] = Data.Int(deck, "job_id"), ["leader_id"] = Data.Int(p.CardAt(Data.Int(deck, "leader_id")) ?? cards[0], "card_id"),
				["card_list"] = new JsonArray(cards.Select(c => (JsonNode)new JsonObject { ["card_id"] = Data.Int(c, "card_id") }).ToArray()),
			};
			return new { result = 1, recipe_id = id };
		}

		// rcp1110: a recipe's job and cards (the client then saves the deck with dec1210); 3 = unknown recipe
		static object ImportRecipe(Player p, JsonElement q) => recipes.TryGetValue(Program.Str(q, "recipe_id")?.Trim().ToUpperInvariant() ?? string.Empty, out JsonObject r) ? Merge(new { result = 1 }, r) : new { result = 3 };

		// the card's rarity (1..4) from cardstatus
		static int Rare(JsonObject someCard) => Math.Clamp(Data.Int(Data.Card(Data.Int(someCard, "card_id")), "rare", 1), 1, 4);

		// crd1210: the player's cards (ConnectionCode: 所有カード情報を要求), after a level up of the card at "index" when one is given: a level
		// costs levelup_count[rare][lv] copies of the stack (all but one used up) and base*(lv+1)*rate gold (shop.json card_rules, the
		// tables CardVarietyModal shows); 3 = not possible
		static object LevelUp(Player p, JsonElement q)
		{
			JsonObject card = p.CardAt(Num(q, "index"));
			int lv = Data.Int(card, "card_lv", 1), rare = Rare(card), need = Data.Rule("levelup_count", rare - 1, lv - 1), price = Data.Rule("levelup_base") * (lv + 1) * Data.Rule("rarity_rate", rare - 1);
			bool able = card != null && lv < Data.Rule("lv_max") && need >= 1 && Data.Int(card, "num") >= need && p.Pay("GOLD", 0, price);
			if (able)
			{
				card["num"] = Data.Int(card, "num") - (need - 1);
				card["card_lv"] = lv + 1;
				p.Count("card_levelup", 1);
			}
			return new { result = able ? 1 : 3, gold = p.gold, user_card_data = p.user_card_data };
		}

		// crd1230 {sell_list: [{index, num}]}: sell_g / sell_s a copy; selling a whole stack also pays for the copies its levels used (locked ones too: CardSellModal asks first)
		static object Sell(Player p, JsonElement q)
		{
			foreach (JsonObject item in Data.Objects(Data.Node(q, "sell_list")))
			{
				JsonObject card = p.CardAt(Data.Int(item, "index")), row = Data.Card(Data.Int(card, "card_id"));
				int num = Math.Min(Data.Int(item, "num"), Data.Int(card, "num"));
				if (card == null || num <= 0) continue;
				card["num"] = Data.Int(card, "num") - num;
				if (Data.Int(card, "num") == 0)
				{
					num += Enumerable.Range(0, Data.Int(card, "card_lv", 1) - 1).Sum(i => Data.Rule("levelup_count", Rare(card) - 1, i) - 1);
					p.user_card_data.Remove(card);
					p.user_deck_data.ForEach(d => d["card_map"] = new JsonArray(Data.Ints(d["card_map"]).Select(i => (JsonNode)(i == Data.Int(item, "index") ? 0 : i)).ToArray()));
				}
				p.gold += Data.Int(row, "sell_g") * num;
				p.craft_point += Data.Int(row, "sell_s") * num;
			}
			return new { result = 1, gold = p.gold, craft_point = p.craft_point, user_card_data = p.user_card_data };
		}

		// crd1240 {card_lock: [{index}], card_unlock: [{index}]}: the lock is the card's "favorite" flag (CardDetailModal)
		static object Lock(Player p, JsonElement q)
		{
			foreach (string list in new[] { "card_lock", "card_unlock" }) foreach (JsonObject card in Ints(q, list, "index").Select(p.CardAt).Where(c => c != null)) card["favorite"] = list == "card_lock" ? 1 : 0;
			return new { result = 1, user_card_data = p.user_card_data };
		}

		// crd1250 {card_index}: the profile's favourite card
		static object Favourite(Player p, JsonElement q)
		{
			JsonObject card = p.CardAt(Num(q, "card_index"));
			p.favorite_card = card != null ? Num(q, "card_index") : p.favorite_card;
			return new { result = card != null ? 1 : 3, card_id = Data.Int(card, "card_id"), card_lv = Data.Int(card, "card_lv") };
		}

		// cft1210 {card_id, point}: a copy for the pickup point (cft1110) or craft_cost[rare] craft points; 3 = not craftable or too few points
		static object Craft(Player p, JsonElement q)
		{
			JsonObject row = Data.Card(Num(q, "card_id")), pick = Data.Objects(Data.Get("shop", "pickup")?["pickup_card"]).FirstOrDefault(c => Data.Int(c, "card_id") == Num(q, "card_id"));
			int cost = pick != null ? Data.Int(pick, "point") : Data.Rule("craft_cost", Math.Clamp(Data.Int(row, "rare", 1), 1, 4) - 1);
			bool able = row != null && Data.Int(row, "craft") != 0 && p.Pay("CRAFT_POINT", 0, cost);
			if (able) p.AddCard(Num(q, "card_id"), 1);
			return new { result = able ? 1 : 3, craft_point = p.craft_point, user_card_data = p.user_card_data };
		}

		// prf1110 {user_code}: "" is the player's own profile; the main deck shows only when full (10 cards); 3 = unknown code
		static object Profile(Player p, JsonElement q)
		{
			string code = Program.Str(q, "user_code");
			Player t = string.IsNullOrEmpty(code) ? p : Player.All.FirstOrDefault(x => x.user_code == code);
			// a computer rival or quest enemy ("cpu-" and its name): its name only
			if (t == null && code.StartsWith("cpu-")) return new { result = 1, name = code.Substring(4), user_code = code };
			if (t == null) return new { result = 3 };
			JsonObject favorite = t.CardAt(t.favorite_card), deck = t.Deck(t.deck_display);
			List<JsonObject> cards = t.DeckCards(deck);
			return new
			{
				result = 1, t.name, t.user_code, grade = Grade(t.point), t.point, point_l = PointL(t.point), t.win_num,
				favorite_card_id = Data.Int(favorite, "card_id"), favorite_card_lv = Data.Int(favorite, "card_lv"), total_win_job = t.job_wins.Select(w => new { job_type = w.Key, win = w.Value }),
				card_map = cards.Count == 10 ? cards.Select(c => new { card_id = Data.Int(c, "card_id"), card_lv = Data.Int(c, "card_lv") }) : null,
				card_map_leader_id = Data.Int(t.CardAt(Data.Int(deck, "leader_id")), "card_id"),
			};
		}
	}
}
