// Game server stand-in: the menu's presents, gems and special shop (the player's presents, data/server/shop.json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class Codes
	{
		// gft1210 {present_id: an id, a list, or none for all}: the items are added and the present kept as history (item_status 1); expired ones go to error_id
		static object ReceivePresents(Player p, JsonElement q)
		{
			List<int> ids = Ints(q, "present_id", "id").Concat(Ints(q, "id", null)).Where(i => i != 0).ToList(), received = new List<int>(), errors = new List<int>();
			Dictionary<string, int> sums = new[] { "gold", "craft_point", "crystal", "crystal_shard", "challenge_ticket" }.ToDictionary(k => k, k => 0);
			JsonArray cards = new JsonArray(), items = new JsonArray();
			foreach (JsonObject g in p.presents.Where(g => Data.Int(g, "item_status") == 0 && (ids.Count == 0 || ids.Contains(Data.Int(g, "id")))).ToList())
			{
				string type = Data.Text(g, "item_type"), key = type switch { "GOLD" => "gold", "CRAFT_POINT" => "craft_point", "CRYSTAL" => "crystal", "CRYSTAL_SHARD" => "crystal_shard", "C_TICKET" => "challenge_ticket", _ => null };
				int id = Data.Int(g, "item_id"), num = Data.Int(g, "item_num");
				if (Data.Int(g, "close_date") > 0 && Data.Int(g, "close_date") < Data.Now())
				{
					errors.Add(Data.Int(g, "id"));
					continue;
				}
				p.Grant(type, id, num);
				g["item_status"] = 1;
				received.Add(Data.Int(g, "id"));
				if (key != null) sums[key] += num;
				else (type == "CARD" ? cards : items).Add(new JsonObject { ["type"] = type, ["id"] = id, ["num"] = num });
			}
			return new
			{
				result = 1, gift = p.presents.Where(g => Data.Int(g, "item_status") == 0), p.user_card_data, p.user_item_data, receive_id = received, error_id = errors,
				receive = new { shard_to_crystal = 0, crystal = sums["crystal"], crystal_shard = sums["crystal_shard"], challenge_ticket = sums["challenge_ticket"], gold = sums["gold"], craft_point = sums["craft_point"], card = cards, item = items },
			};
		}

		// pnt1210 / pnt1211: the tutorial's free gems (shop.json tutorial_gems), once an account; 0 = done (PNT reply classes)
		static object TutorialGems(Player p, JsonElement q)
		{
			p.crystal_free += p.tutorial_gems++ == 0 ? Data.Int(Data.Get("shop", "tutorial_gems"), null, 3) : 0;
			return new { result = 0 };
		}

		// shp1110: the special shop of shop.json; num = this player's exchanges, reward_status 1 when its limit is reached (limit 0: none)
		static object SpecialShop(Player p, JsonElement q)
		{
			JsonObject shop = Merge(new { result = 1 }, Data.Get("shop", "special_shop"));
			foreach (JsonObject row in Data.Objects(shop["item_list"]))
			{
				row["num"] = p.exchanges.GetValueOrDefault(Data.Int(row, "spshop_id").ToString());
				row["reward_status"] = Data.Int(row, "limit") > 0 && Data.Int(row, "num") >= Data.Int(row, "limit") ? 1 : 0;
			}
			return shop;
		}

		// shp1210 {spshop_id, num}: trade_count of trade_type an exchange for reward_count of reward_type; 3 = unknown, over the limit or too little to pay
		static object Exchange(Player p, JsonElement q)
		{
			JsonObject row = Data.Objects(Data.Get("shop", "special_shop")?["item_list"]).FirstOrDefault(r => Data.Int(r, "spshop_id") == Num(q, "spshop_id"));
			int times = Math.Max(1, Num(q, "num", 1)), limit = Data.Int(row, "limit"), done = p.exchanges.GetValueOrDefault(Num(q, "spshop_id").ToString());
			if (row == null || (limit > 0 && done + times > limit) || !p.Pay(Data.Text(row, "trade_type"), Data.Int(row, "trade_id"), Data.Int(row, "trade_count") * times)) return new { result = 3 };
			p.exchanges[Num(q, "spshop_id").ToString()] = done + times;
			p.Grant(Data.Text(row, "reward_type"), Data.Int(row, "reward_id"), Data.Int(row, "reward_count") * times);
			return new { result = 1 };
		}
	}
}
