/*
 * Builds per-card stat objects from the card master table. The table is read once from the
 * "cardstatus" asset in the "csv" bundle into a static dictionary keyed by card_id. Constructors
 * look up a row and copy its fields, then SetStat derives the current attack, defence, charge and
 * skills from level, growth string and premium. Static helpers turn parsed card lists into
 * CardStatus objects, flag which cards sit in decks, and map job types to labels and ids.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity asset that holds the card master rows read by CardStatus.CardStatusDic.
/// </summary>
public class CSVCardData:ScriptableObject {
    public List<CardData> cardData;
}

/// <summary>
/// Base values stay private, and SetStat recomputes the public stats from them.
/// </summary>
[System.Serializable]
public class CardStatus {
    //カードIDキーのカードDataテーブル
    private static Dictionary<int, CardData> cardStatusDic = null;

    /// <summary>
    /// Built on first access and reused by every later call; each card_id must be unique, because
    /// Dictionary.Add throws on a duplicate.
    /// </summary>
    public static Dictionary<int, CardData> CardStatusDic {
        get {
            if (cardStatusDic == null) {
                cardStatusDic = new Dictionary<int, CardData>();
                CSVCardData CSVObject = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVCardData>("csv", "cardstatus");

                foreach (CardData row in CSVObject.cardData) {
                    int cardId = row.card_id;
                    cardStatusDic.Add(cardId, row);
                }
            }
            return cardStatusDic;
        }
    }

    /// <summary>
    /// Index given at construction. SetIsDeckUse matches deck card_map entries against it, and
    /// dummy cards carry only this value.
    /// </summary>
    public int index{ get; set; }

    //カードID
    public int cardId { get; private set; }
    //カード名
    public string name { get; private set; }
    //監修
    public string sum { get; private set; }
    //イラスト
    public string illust { get; private set; }
    //職業タイプ
    public JOB_TYPE jobType { get; private set; }
    //図鑑番号
    public int bookNumber { get; private set; }
    //描写部分の画像ファイル名
    public string mainImageName { get; private set; }
    //レア度
    public int rare { get; private set; }
    //次CardID (進化先)
    public int nextCardId { get; private set; }
    //売却価格(ゴールド)
    public int sellG { get; private set; }
    //売却価格(ストーン)
    public int sellS { get; private set; }
    //錬成値
    public int craft { get; private set; }
    //コスト
    public int cost { get; private set; }
    //攻撃力;
    public int atk { get; private set; }
    //守備力
    public int def { get; private set; }
    //充填
    public int charge { get; private set; }
    //スキル
    public Skill skill { get; private set; }
    //スキルリスト
    public List<Skill> skillList { get; private set; }
    //プレミアム
    public int premium { get; private set; }

    //ユーザー専用
    //経験値
    public int exp { get; private set; }
    //レベル
    public int lv { get; private set; }
    //デッキに入っているか
    public bool isDeckUse { get; private set; }
    //未使用
    public int num { get; private set; }
    //お気に入り
    public int favorite { get; private set; }

    //基本攻撃力
    private int _atk;
    //基本守備力
    private int _def;
    //基本充填
    private int _charge;
    //成長値
    private string _growth = null;
    //スキル配列
    private int[] skillArray = new int[5];
    //超スキル配列
    private int[] upSkillArray = new int[5];
    //ダミー用
    public CardStatus() {
        // Placeholder card with no master row: def is 1, the skill list is empty, and SetStat is
        // not run.
        this.cardId = 0;
        mainImageName = "card_a0000";
        name = "名前";
        atk = 0;
        def = 1;
        _def = def;
        skillList = new List<Skill>();
    }

    /// <summary>
    /// Copies the row and keeps the base atk, def, charge, growth string and both skill-id arrays
    /// aside. It then calls SetStat so the public stats reflect lv and premium.
    /// </summary>
    private CardStatus(CardData carddata, int lv, int datIndex, int premium, int num, int favorite) {
        index = datIndex;
        cardId = carddata.card_id;
        name = carddata.name;
        sum = carddata.sum;
        illust = carddata.illust;
        // job must spell a JOB_TYPE member exactly, or Enum.Parse throws.
        jobType = (JOB_TYPE)System.Enum.Parse(typeof(JOB_TYPE), carddata.job);
        bookNumber = carddata.book;
        mainImageName = carddata.image;
        this.lv = lv;
        rare = carddata.rare;
        nextCardId = carddata.next_card_id;
        sellG = carddata.sell_g;
        sellS = carddata.sell_s;
        craft = carddata.craft;
        cost = carddata.cost;
        _atk = carddata.atk;
        _def = carddata.def;
        _charge = carddata.charge;
        _growth = carddata.growth;
        skillArray[0] = carddata.skill1;
        skillArray[1] = carddata.skill2;
        skillArray[2] = carddata.skill3;
        skillArray[3] = carddata.skill4;
        skillArray[4] = carddata.skill5;
        upSkillArray[0] = carddata.upSkill1;
        upSkillArray[1] = carddata.upSkill2;
        upSkillArray[2] = carddata.upSkill3;
        upSkillArray[3] = carddata.upSkill4;
        upSkillArray[4] = carddata.upSkill5;
        atk = carddata.atk;
        def = carddata.def;
        charge = carddata.charge;
        skillList = new List<Skill>();
        this.premium = premium;
        this.num = num;
        this.favorite = favorite;
        SetStat();
    }

    /// <summary>
    /// Looks the row up by id; an unknown id throws KeyNotFoundException from the dictionary.
    /// </summary>
    public CardStatus(int cardId, int lv, int index, int premium = 0, int num = 0, int favorite = 0) : this(CardStatusDic[cardId], lv, index, premium, num, favorite) { }

    /// <summary>
    /// Lvに合わせてスキル，ステータスをセットする
    /// 超フラグが立ったらスキルのみ変更
    /// </summary>
    public void SetStat() {
        // Starts from the base values each time, so repeated calls do not stack bonuses.
        atk = _atk;
        def = _def;
        charge = _charge;

        //強化度で上昇数確認
        bool getSuperSkill = false;

        // Reads the first lv - 1 characters of the growth string, so lv 1 reads none. E.g. lv 4
        // with growth starting "APS" gives atk +2 and def +1 and switches to the super skill set.
        // Other letters add nothing.
        for(int i = 0; i < lv - 1; i++) {
            switch(_growth[i]) {
                case 'A':
                    atk++;
                    break;
                case 'D':
                    def++;
                    break;
                case 'H':
                    charge++;
                    break;
                case 'P':
                    atk++; def++;
                    break;
                case 'S':
                    getSuperSkill = true;
                    break;
            }
        }

        //スキル読み込み
        skillList.Clear();
        // An 'S' anywhere in the part read replaces the normal skills with the up-skill ids; ids
        // of 0 or less are empty slots.
        if(getSuperSkill) {
            for(int i = 0; i < 5; i++) {
                if(upSkillArray[i] > 0) {
                    skillList.Add(new Skill(upSkillArray[i]));
                }
            }
        } else {
            for(int i = 0; i < 5; i++) {
                if(skillArray[i] > 0) {
                    skillList.Add(new Skill(skillArray[i]));
                }
            }
        }

        //プレミアム効果
        switch(premium) {
            // Premium bonuses are added after growth: 1 gives atk +1, 2 gives def +1, and any
            // other value adds nothing.
            case 1:
                atk++;
                break;
            case 2:
                def++;
                break;
        }
    }


    //現在表示部分に使用しているカードリストを渡し，デッキに登録されたインデックスと比較してisDeckUseを切り替える
    public static void SetIsDeckUse(List<CardStatus> setCardList, List<UserDeckData> useDeckList) {
        // Clears every flag first so cards removed from all decks lose the mark.
        foreach(CardStatus c in setCardList) {
            //デッキに入っているか判別する
            c.isDeckUse = false;
        }
        foreach(UserDeckData deck in useDeckList) {
            int useIndex;
            foreach(int cIndex in deck.card_map) {
                useIndex = cIndex;
                // Matches on index, not card id, and marks the first card with that index; deck
                // indices absent from the list are ignored.
                CardStatus card = setCardList.Find(card2 => card2.index == useIndex);
                if(card != null) {
                    card.isDeckUse = true;
                }
            }
        }
    }

    //リストをもらって入れ物にして返す
    public static List<CardStatus> GetCardStatusList(List<object> objectList) {
        // Each element must be a dictionary with a "card" entry whose numbers are boxed longs,
        // hence the double casts below.
        List<CardStatus> cardList = new List<CardStatus>();
        Dictionary<int, CardData> cardDataDic = CardStatus.CardStatusDic;
        foreach(Dictionary<string, object> user in objectList) {
            Dictionary<string, object> cardData = (Dictionary<string, object>)(user["card"]);
            int cardId = 0;
            int cardLv = 1;
            int cardIndex = 0;
            if(cardData.ContainsKey("index")) {
                // A missing index defaults to 0.
                cardIndex = (int)((long)cardData["index"]);
            }
            CardStatus addCard;
            if(cardData.ContainsKey("card_id")) {
                cardId = (int)((long)cardData["card_id"]);
                // Entries with card_id must also carry lv; these cards get num 1 and no premium or
                // favorite.
                cardLv = (int)((long)cardData["lv"]);
                addCard = new CardStatus(cardDataDic[cardId], cardLv, cardIndex, 0, 1, 0);
            } else {
                //ダミーはIndexのみ入力して代入
                addCard = new CardStatus();
                addCard.index = cardIndex;
            }
            cardList.Add(addCard);
        }

        return cardList;
    }

    /// <summary>
    /// Returns the display label for a job; COMMON and any unlisted value share the same label.
    /// </summary>
    public static string GetNameJobType(JOB_TYPE type) {
        string label = "";
        switch(type) {
            case JOB_TYPE.FIGHTER:
                label = "ファイター";
                break;
            case JOB_TYPE.NINJA:
                label = "ニンジャ";
                break;
            case JOB_TYPE.ELF:
                label = "エルフ";
                break;
            case JOB_TYPE.PRIEST:
                label = "プリースト";
                break;
            case JOB_TYPE.COMMON:
            default:
                label = "共通";
                break;
        }
        return label; 
    }

    /// <summary>
    /// Maps the four listed jobs to fixed ids 11, 21, 31 and 41; COMMON and any other value give 0.
    /// </summary>
    public static int GetIDJobType(JOB_TYPE type) {
        int id = 0;
        switch(type) {
            case JOB_TYPE.FIGHTER:
            id = 11;
                break;
            case JOB_TYPE.NINJA:
            id = 21;
                break;
            case JOB_TYPE.ELF:
            id = 31;
                break;
            case JOB_TYPE.PRIEST:
            id = 41;
                break;
        }
        return id;
    }
}
