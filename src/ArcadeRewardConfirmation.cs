/*
 * Reveals arcade rewards one box at a time. Initialize flattens the win, streak and point rewards
 * of the node data into RewardData in that order, sets each used slot to the closed item box
 * sprite and hides unused ones. NowMode then runs a three-step flow: clicks move it from appear to
 * open to fully open, and a final click closes the panel. While open, Update reveals the next box
 * once more than a second has passed since the last reveal. Every reveal goes through OpenItemBox,
 * which keeps one counter per reward group plus one overall counter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GetItemData{
	/// <summary>
	/// ID defaults to -1 and is only read when Kind is "CARD", where it builds the card shown in
	/// that slot.
	/// </summary>
	public GetItemData(string type,string kind,int num,int ID=-1){
		this.RewardType = type;
		this.Kind = kind;
		this.Number = num;
		this.ID = ID;
	}
	public string RewardType;
	public string Kind;
	public int Number;
	public int ID;
}


public class ArcadeRewardConfirmation : MonoBehaviour {

	public GameObject Arcaderewardconfirmation;
	public Image BattleRewardTitleImage;
	public Image PointRewardTitleImage;
	public Image StreakRewardTitleImage;

	public Image[] BattleRewardImage;
	public Text[] BattleRewardText;
	public CardImageUI[] BattleRewardCard;
	public Image[] PointRewardImage;
	public Text[] PointRewardText;
	public CardImageUI[] PointRewardCard;
	public Image[] StreakRewardImage;
	public Text[] StreakRewardText;
	public CardImageUI[] StreakRewardCard;

    public Sprite Itembox;
    public Sprite Gold;
    public Sprite CraftPoint;
    public Sprite ChallengeTicket;
    public Sprite Crystal;
    public Sprite CrystalShard;
    public Sprite Card;
    public Sprite Item;

    /// <summary>
    /// Driven by Initialize, OnClickThisObject and Update; ITEMBOXFULLOPEN means every box is
    /// revealed and the next click hides the panel.
    /// </summary>
    public Mode NowMode;

    /// <summary>
    /// Set by each OpenItemBox call so Update can space automatic reveals by more than one second.
    /// </summary>
    public float OpenedTime;

    /// <summary>
    /// Index into RewardData of the next box to reveal; the three counters below index each group's
    /// slot arrays separately.
    /// </summary>
    private int _OpenedIndex;
    private int _WinOpenedIndex;
    private int _StreakOpenedIndex;
    private int _PointOpenedIndex;

    /// <summary>
    /// Holds win entries first, then streak, then point, so each group's counter lines up with its
    /// slot index.
    /// </summary>
    private List<GetItemData> RewardData = new List<GetItemData>();

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        if (NowMode == Mode.ITEMBOXOPEN)
        {
            // Once every entry is revealed the mode switches to fully open; a count of zero is
            // excluded because that case is set directly by Initialize.
            if (_OpenedIndex >= RewardData.Count && 0 < RewardData.Count)
            {
                NowMode = Mode.ITEMBOXFULLOPEN;
            }
            if(Time.time - OpenedTime > 1.0f)
            {
                OpenItemBox(RewardData[_OpenedIndex]);
            }
        }
    }

    public void Initialize(NodeDataMBT1240 nodedatambt1240)
    {
		// Counts the slots filled in the current group so the loop after it can hide the rest of
		// the five.
		int num = 0;
        for (int i = 0;i<nodedatambt1240.reward.w_reward.Count;i++)
        {
            RewardData.Add(new GetItemData("win",nodedatambt1240.reward.w_reward[i].type,nodedatambt1240.reward.w_reward[i].num,nodedatambt1240.reward.w_reward[i].id));
			BattleRewardImage [i].sprite = Itembox;
			BattleRewardText [i].text = "";
			num++;
        }
		// Slots from num up to the fixed five are hidden; with 2 win rewards, slots 2, 3 and 4 are
		// turned off.
		for (int j = num; j < 5; j++) {
			BattleRewardImage [j].gameObject.SetActive (false);
		}
		num = 0;

        for (int k = 0; k < nodedatambt1240.reward.s_reward.Count; k++)
        {
            RewardData.Add(new GetItemData("streak", nodedatambt1240.reward.s_reward[k].type, nodedatambt1240.reward.s_reward[k].num, nodedatambt1240.reward.s_reward[k].id));
			StreakRewardImage [k].sprite = Itembox;
			StreakRewardText [k].text = "";
			num++;
        }
		for (int j = num; j < 5; j++) {
			StreakRewardImage [j].gameObject.SetActive (false);
		}
		num = 0;

		for (int l = 0; l < nodedatambt1240.reward.p_reward.Count; l++)
		{
			// Point rewards stop at five entries, so any further ones never enter RewardData.
			if (l >= 5) {
				break;
			}
			Debug.Log (l);
			RewardData.Add(new GetItemData("Point", nodedatambt1240.reward.p_reward[l].type, nodedatambt1240.reward.p_reward[l].num, nodedatambt1240.reward.p_reward[l].id));
			PointRewardImage [l].sprite = Itembox;
			PointRewardText [l].text = "";
			num++;
		}
		for (int j = num; j < 5; j++) {
			PointRewardImage [j].gameObject.SetActive (false);
		}

        // With no rewards there is nothing to reveal, so the mode starts fully open and the first
        // click closes the panel.
        if (RewardData.Count == 0)
        {
            _OpenedIndex = 0;
			_WinOpenedIndex = 0;
			_StreakOpenedIndex = 0;
			_PointOpenedIndex = 0;
            NowMode = Mode.ITEMBOXFULLOPEN;
        }
        else
        {
            NowMode = Mode.ITEMBOXAPPEAR;
            _OpenedIndex = 0;
			_WinOpenedIndex = 0;
			_StreakOpenedIndex = 0;
			_PointOpenedIndex = 0;
        }
    }

	/// <summary>
	/// Each click advances one step: appear reveals the first box, open reveals all remaining boxes
	/// at once, fully open hides the panel.
	/// </summary>
	public void OnClickThisObject(){
		Debug.Log(NowMode);
		if (NowMode == Mode.ITEMBOXFULLOPEN)
		{
			Arcaderewardconfirmation.SetActive(false);
		}else if (NowMode == Mode.ITEMBOXOPEN)
		{
			Debug.Log("ItemBoxNum:" + RewardData.Count);
			NowMode = Mode.ITEMBOXFULLOPEN;
			// Starts at _OpenedIndex so boxes already revealed by Update are not opened again.
			for (int i = _OpenedIndex; i < RewardData.Count; i++) {
				OpenItemBox (RewardData [i]);
			}
		}else if (NowMode == Mode.ITEMBOXAPPEAR)
		{
			NowMode = Mode.ITEMBOXOPEN;
			OpenItemBox(RewardData[_OpenedIndex]);

		}
	}

	/// <summary>
	/// Picks the slot group from RewardType, swaps the closed box sprite for one matching Kind,
	/// writes the amount as "×N" and advances both that group's counter and the overall one.
	/// </summary>
	public void OpenItemBox(GetItemData getItemdata){
		OpenedTime = Time.time;

		// With 2 win, 1 streak and 3 point rewards, RewardData index 3 is the first point entry
		// and lands in point slot 0.
		if (getItemdata.RewardType == "win") {
			switch (getItemdata.Kind) {
			case "GOLD":
				BattleRewardImage [_WinOpenedIndex].sprite = Gold;
				break;
			case "CRAFT_POINT":
				BattleRewardImage [_WinOpenedIndex].sprite = CraftPoint;
				break;
			case "C_TICKET":
				BattleRewardImage [_WinOpenedIndex].sprite = ChallengeTicket;
				break;
			case "CRYSTAL":
				BattleRewardImage [_WinOpenedIndex].sprite = Crystal;
				break;
			case "CRYSTAL_SHARD":
				BattleRewardImage [_WinOpenedIndex].sprite = CrystalShard;
				break;
			case "CARD":
				BattleRewardImage [_WinOpenedIndex].sprite = Card;
				// Only CARD rewards turn on the card view, built from the reward ID; a Kind
				// matching no case keeps the item box sprite but still gets its amount text.
				BattleRewardCard [_WinOpenedIndex].gameObject.SetActive (true);
				BattleRewardCard [_WinOpenedIndex].cardStatus = new CardStatus(getItemdata.ID, 1, 0, 0, 0, 0);
				break;
			case "ITEM":
				BattleRewardImage [_WinOpenedIndex].sprite = Item;
				break;
			}
			BattleRewardText [_WinOpenedIndex].text = "×" + getItemdata.Number.ToString ();
			_WinOpenedIndex++;
		} else if (getItemdata.RewardType == "streak") {
			switch (getItemdata.Kind) {
			case "GOLD":
				StreakRewardImage [_StreakOpenedIndex].sprite = Gold;
				break;
			case "CRAFT_POINT":
				StreakRewardImage [_StreakOpenedIndex].sprite = CraftPoint;
				break;
			case "C_TICKET":
				StreakRewardImage [_StreakOpenedIndex].sprite = ChallengeTicket;
				break;
			case "CRYSTAL":
				StreakRewardImage [_StreakOpenedIndex].sprite = Crystal;
				break;
			case "CRYSTAL_SHARD":
				StreakRewardImage [_StreakOpenedIndex].sprite = CrystalShard;
				break;
			case "CARD":
				StreakRewardImage [_StreakOpenedIndex].sprite = Card;
				StreakRewardCard [_StreakOpenedIndex].gameObject.SetActive (true);
				StreakRewardCard [_StreakOpenedIndex].cardStatus = new CardStatus(getItemdata.ID, 1, 0, 0, 0, 0);
				break;
			case "ITEM":
				StreakRewardImage [_StreakOpenedIndex].sprite = Item;
				break;
			}
			StreakRewardText [_StreakOpenedIndex].text = "×" + getItemdata.Number.ToString ();
			_StreakOpenedIndex++;
		}else{
			Debug.Log (_PointOpenedIndex);
			switch (getItemdata.Kind) {
			case "GOLD":
				PointRewardImage [_PointOpenedIndex].sprite = Gold;
				break;
			case "CRAFT_POINT":
				PointRewardImage [_PointOpenedIndex].sprite = CraftPoint;
				break;
			case "C_TICKET":
				PointRewardImage [_PointOpenedIndex].sprite = ChallengeTicket;
				break;
			case "CRYSTAL":
				PointRewardImage [_PointOpenedIndex].sprite = Crystal;
				break;
			case "CRYSTAL_SHARD":
				PointRewardImage [_PointOpenedIndex].sprite = CrystalShard;
				break;
			case "CARD":
				PointRewardImage [_PointOpenedIndex].sprite = Card;
				PointRewardCard [_PointOpenedIndex].gameObject.SetActive (true);
				PointRewardCard [_PointOpenedIndex].cardStatus = new CardStatus(getItemdata.ID, 1, 0, 0, 0, 0);
				break;
			case "ITEM":
				PointRewardImage [_PointOpenedIndex].sprite = Item;
				break;
			}
			PointRewardText [_PointOpenedIndex].text = "×" + getItemdata.Number.ToString ();
			_PointOpenedIndex++;

		}
        // Counts reveals across all groups, which is what Update and OnClickThisObject compare
        // against RewardData.Count.
        _OpenedIndex++;
    }

    public enum Mode
    {
        ITEMBOXAPPEAR,
        ITEMBOXOPEN,
        ITEMBOXFULLOPEN,
    }
		
}
