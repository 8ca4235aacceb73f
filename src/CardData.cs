/// <summary>
/// Holds one card's record in public fields with no logic; the attribute lets serializers that
/// honour it copy these fields by name.
/// </summary>
[System.Serializable]
public class CardData {
    public int card_id;
    public string name;
    public string sum;
    public string illust;
    public string job;
    public int book;
    public string image;
    public int rare;
    public int next_card_id;
    public int sell_g;
    public int sell_s;
    public int craft;
    public int cost;
    public int atk;
    public int def;
    public int charge;
    public string growth;
    /// <summary>
    /// The five skill slots are separate numbered fields, not an array, so any index-based access
    /// must map each number to its field.
    /// </summary>
    public int skill1;
    public int skill2;
    public int skill3;
    public int skill4;
    public int skill5;
    public int upSkill1;
    public int upSkill2;
    public int upSkill3;
    public int upSkill4;
    public int upSkill5;
}
