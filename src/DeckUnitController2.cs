/*
 * Fills four job columns of deck slots from the user's deck data and imports decks from recipe
 * IDs. Update waits until the columns named "0" to "3" exist, then calls ShowDeckList once.
 * ShowDeckList splits decks by job_id range and passes each group to SetJobnode. InputRecipeID
 * sends rcp1110 and checks the reply against deck caps. It then maps the reply's cards to owned
 * card indices and saves the deck with dec1210 under an ID from GetUnusedDeckID. The server's full
 * deck list replaces the local one, and the view is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrideTor;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class DeckUnitController2 : MonoBehaviour
{
	/// <summary>
	/// Four columns, index 0 to 3, matching the job_id ranges 10–19, 20–29, 30–39 and 40–49 used by
	/// ShowDeckList.
	/// </summary>
	public JobNode[] Jobnode;

	public RankView Rankview;

	/// <summary>
	/// Set once all four columns are found, so the lookup and first draw run only once.
	/// </summary>
	private bool DeckListLoad;

	public GameObject JobShowUnit;

	public Sprite NewCreateBG;

	[Tooltip("デッキメニュー prefab")]
	[SerializeField]
	[Header("デッキメニュー モーダルウインドウ")]
	private GameObject deckMenuModalPrefab;

	public GameObject DeckMenuModalPrefab
	{
		get
		{
			return this.deckMenuModalPrefab;
		}
	}

	[Tooltip("デッキコピー prefab")]
	[SerializeField]
	[Header("デッキメニュー サブモーダルウインドウ")]
	private GameObject copyModalPrefab;

	public GameObject CopyModalPrefab
	{
		get
		{
			return this.copyModalPrefab;
		}
	}

	[SerializeField]
	[Tooltip("レシピ入力 prefab")]
	private GameObject recipeModalPrefab;

	public GameObject RecipeModalPrefab
	{
		get
		{
			return this.recipeModalPrefab;
		}
	}

	[SerializeField]
	[Tooltip("レシピ作成 prefab")]
	private GameObject createModalPrefab;

	public GameObject CreateModalPrefab
	{
		get
		{
			return this.createModalPrefab;
		}
	}

	[Tooltip("デッキ名変更 prefab")]
	[SerializeField]
	private GameObject renameModalPrefab;

	public GameObject RenameModalPrefab
	{
		get
		{
			return this.renameModalPrefab;
		}
	}

	[SerializeField]
	[Tooltip("デッキ削除 prefab")]
	private GameObject deleteModalPrefab;

	public GameObject DeleteModalPrefab
	{
		get
		{
			return this.deleteModalPrefab;
		}
	}

	[SerializeField]
	[Tooltip("デッキ確認 prefab")]
	private GameObject confirmationModalPrefab;

	public GameObject ConfirmationModalPrefab
	{
		get
		{
			return this.confirmationModalPrefab;
		}
	}

	private void Start()
	{
	}

	public void ShowDeckList()
	{
		// Only decks with deck_id 200 or higher are listed; each range is tens-wide, so job_id 15
		// falls in column 0 and 42 in column 3.
		List<UserDeckData> fighterDecks = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData x) => x.job_id >= 10 && x.job_id < 20 && x.deck_id >= 200);
		SetJobnode(Jobnode[0], fighterDecks);
		List<UserDeckData> ninjaDecks = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData x) => x.job_id >= 20 && x.job_id < 30 && x.deck_id >= 200);
		SetJobnode(Jobnode[1], ninjaDecks);
		List<UserDeckData> elfDecks = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData x) => x.job_id >= 30 && x.job_id < 40 && x.deck_id >= 200);
		SetJobnode(Jobnode[2], elfDecks);
		List<UserDeckData> priestDecks = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData x) => x.job_id >= 40 && x.job_id < 50 && x.deck_id >= 200);
		SetJobnode(Jobnode[3], priestDecks);
	}

	private void SetJobnode(JobNode node, List<UserDeckData> deckList)
	{
		// Each column has three slots: decks fill them in list order, and the first free slot
		// becomes the "new" slot with DeckID 0. Any later slots are hidden. With one deck, slot 0
		// shows it, slot 1 is "new" and slot 2 is hidden; with three or more decks, no "new" slot
		// appears and extra decks are not shown.
		bool newSlotShown = false;
		for (int i = 0; i < 3; i++)
		{
			if (i < deckList.Count)
			{
				node.DeckName[i].text = deckList[i].deck_name;
				node.DeckID[i] = deckList[i].deck_id;
				node.LeaderGraphic[i].gameObject.SetActive(true);
				string learderCardImage = GetLearderCardImage(deckList[i]);
				node.LeaderGraphic[i].sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", learderCardImage);
				node.Deckpanel[i].gameObject.SetActive(true);
				// A deck with fewer than 10 cards gets a red marker after its name and a shaded
				// leader image.
				if (deckList[i].NowCardNumber() < 10)
				{
					node.DeckName[i].text += "\n<color=#ff0000ff>(未完成)</color>";
					node.LeaderShadow[i].gameObject.SetActive(true);
				}
				else
				{
					node.LeaderShadow[i].gameObject.SetActive(false);
				}
			}
			else if (!newSlotShown)
			{
				newSlotShown = true;
				node.DeckName[i].text = "新規作成";
				node.DeckID[i] = 0;
				node.LeaderGraphic[i].sprite = NewCreateBG;
				node.LeaderShadow[i].gameObject.SetActive(false);
				node.Deckpanel[i].gameObject.SetActive(true);
			}
			else
			{
				node.Deckpanel[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The deck's first card_map index that matches an owned card supplies the image name;
	/// unmatched indices are dropped, and string.Empty comes back when none match.
	/// </summary>
	public string GetLearderCardImage(UserDeckData deckData)
	{
		List<CardStatus> list = (from index in deckData.card_map
			select SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find((CardStatus userdata) => userdata.index == index) into card
			where card != null
			select card).ToList();
		if (list.Count > 0)
		{
			return list[0].mainImageName;
		}
		return string.Empty;
	}

	private void Update()
	{
		// Runs every frame until all four named columns are found, so the list draws as soon as
		// they exist.
		if (!DeckListLoad)
		{
			JobNode jobNode0 = GameObject.Find("0").GetComponent<JobNode>();
			JobNode jobNode1 = GameObject.Find("1").GetComponent<JobNode>();
			JobNode jobNode2 = GameObject.Find("2").GetComponent<JobNode>();
			JobNode jobNode3 = GameObject.Find("3").GetComponent<JobNode>();
			if (jobNode0 != null && jobNode1 != null && jobNode2 != null && jobNode3 != null)
			{
				Jobnode[0] = jobNode0;
				Jobnode[1] = jobNode1;
				Jobnode[2] = jobNode2;
				Jobnode[3] = jobNode3;
				ShowDeckList();
				DeckListLoad = true;
			}
		}
	}

	public void InputRecipeID(string recipeID)
	{
		RCP1110Done(recipeID);
	}

	/// <summary>
	/// The checks run in order, and each failure shows a modal and stops: unknown recipe (result
	/// 3), then 12 or more decks with deck_type 2, then 3 or more listed decks in the recipe's job
	/// range.
	/// </summary>
	private void RCP1110Done(string recipeID)
	{
		Debug.Log("Rcp1110 Done!!");
		Dictionary<string, object> nodeParam = new Dictionary<string, object>
		{
			{ "code", ConnectionCode.rcp1110.ToString() },
			{ "recipe_id", recipeID }
		};
		Dictionary<string, object> requestBody = new Dictionary<string, object>
		{
			{ "node_param", nodeParam }
		};
		SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.rcp1110, requestBody, delegate(NodeDataRCP1110 Success)
		{
			if (Success.result == 3)
			{
				ModalWindow.ModalOk("レシピ読み込みエラー", "存在しないレシピが\n入力されています。\nレシピを確認して、\n再度入力してください。");
			}
			else
			{
				// This cap counts decks of every job together, while the checks below count only
				// decks in the recipe's own job range.
				List<UserDeckData> importedDecks = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData x) => x.deck_type == 2);
				if (importedDecks.Count >= 12)
				{
					ModalWindow.ModalOk("レシピ読み込みエラー", "これ以上デッキを増やすことは出来ません", null);
				}
				else
				{
					if (Success.job_id >= 10 && Success.job_id < 20)
					{
						int fighterDeckCount = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData x) => x.job_id >= 10 && x.job_id < 20 && x.deck_id >= 200).Count;
						if (fighterDeckCount >= 3)
						{
							ModalWindow.ModalOk("レシピ読み込みエラー", "ファイターデッキは\nこれ以上作成できません");
							return;
						}
					}
					else if (Success.job_id >= 20 && Success.job_id < 30)
					{
						int ninjaDeckCount = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData x) => x.job_id >= 20 && x.job_id < 30 && x.deck_id >= 200).Count;
						if (ninjaDeckCount >= 3)
						{
							ModalWindow.ModalOk("レシピ読み込みエラー", "ニンジャデッキは\nこれ以上作成できません");
							return;
						}
					}
					else if (Success.job_id >= 30 && Success.job_id < 40)
					{
						int elfDeckCount = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData x) => x.job_id >= 30 && x.job_id < 40 && x.deck_id >= 200).Count;
						if (elfDeckCount >= 3)
						{
							ModalWindow.ModalOk("レシピ読み込みエラー", "エルフデッキは\nこれ以上作成できません");
							return;
						}
					}
					else if (Success.job_id >= 40 && Success.job_id < 50)
					{
						int priestDeckCount = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData x) => x.job_id >= 40 && x.job_id < 50 && x.deck_id >= 200).Count;
						if (priestDeckCount >= 3)
						{
							ModalWindow.ModalOk("レシピ読み込みエラー", "プリーストデッキは\nこれ以上作成できません");
							return;
						}
					}
					// Each recipe card is matched to the first owned card with that cardId and
					// stored by its index. The index of the card whose cardId equals leader_id
					// becomes leaderID, which stays 0 if none matches. Cards not owned are
					// collected by name from CardStatus.CardStatusDic.
					List<int> cardList = new List<int>();
					List<string> LostCardName = new List<string>();
					int leaderID = 0;
					Success.card_list.ForEach(delegate(CardList it)
					{
						CardStatus cardStatus = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find((CardStatus x) => x.cardId == it.card_id);
						if (cardStatus != null)
						{
							cardList.Add(cardStatus.index);
							if (Success.leader_id == cardStatus.cardId)
							{
								leaderID = cardStatus.index;
							}
						}
						else
						{
							LostCardName.Add(CardStatus.CardStatusDic[it.card_id].name);
						}
					});
					// The leader sorts as 0 and every other card as 1; OrderBy is stable, so the
					// rest keep their recipe order.
					cardList = (from it in cardList
						orderby (it != leaderID) ? 1 : 0
						select it).ToList();
					// A shortage only changes the message: the save below still runs with the
					// owned cards alone.
					if (LostCardName.Count > 0)
					{
						string text = string.Empty;
						foreach (string item in LostCardName)
						{
							text = text + item + " ";
						}
						ModalWindow.ModalOk("カード不足", "このデッキを構築するカード" + text + "が足りていません");
					}
					else
					{
						ModalWindow.ModalOk("レシピ読み込み成功", "レシピの読み込みに\n成功しました", null);
					}
					// The deck is saved under a free ID with the fixed name "インポートデッキ", the
					// recipe's job_id, the ordered indices and the leader index.
					int unusedDeckID = GetUnusedDeckID();
					int job_id = Success.job_id;
					Dictionary<string, object> nodeParam2 = new Dictionary<string, object>
					{
						{ "code", ConnectionCode.dec1210.ToString() },
						{ "deck_id", unusedDeckID },
						{ "name", "インポートデッキ" },
						{ "job_id", job_id },
						{ "card_map", cardList },
						{ "leader_id", leaderID }
					};
					Dictionary<string, object> requestBody2 = new Dictionary<string, object>
					{
						{ "node_param", nodeParam2 }
					};
					SingletonMonoBehaviour<NetworkManager>.Instance.Connect_GetAll(ConnectionCode.dec1210, requestBody2, delegate(string Success2)
					{
						// The reply's node_head and node_data replace the stored header, the whole
						// deck list and the selected deck. The column view is then redrawn from
						// the new list.
						JsonData jsonData = JsonManager.Parse(Success2);
						string jsonString = jsonData["node_head"].ToJson();
						NodeHead nodehead = JsonMapper.ToObject<NodeHead>(jsonString);
						SingletonMonoBehaviour<UserData>.Instance.Nodehead = nodehead;
						string jsonString2 = jsonData["node_data"].ToJson();
						NodeDataDEC1240 nodeDataDEC = JsonMapper.ToObject<NodeDataDEC1240>(jsonString2);
						SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = nodeDataDEC.user_deck_data;
						SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = nodeDataDEC.deck_display;
						ShowDeckList();
					});
				}
			}
		});
	}

	/// <summary>
	/// With no decks the result is 201. Otherwise the list is sorted by deck_id and the loop stops
	/// at the first 201. If 201 is absent the result is 201; if it is present the result is the
	/// highest deck_id plus one. Example: IDs 1, 201, 202 and 205 give 206, while IDs 1 and 202
	/// give 201.
	/// </summary>
	public int GetUnusedDeckID()
	{
		if (SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count == 0)
		{
			return 201;
		}
		// This sorts the shared UserData deck list in place, so its order changes for every other
		// reader.
		SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Sort((UserDeckData deck1, UserDeckData deck2) => deck1.deck_id - deck2.deck_id);
		int nextDeckId = 0;
		bool deck201Used = false;
		for (int i = 0; i < SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count; i++)
		{
			if (SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i].deck_id == 201)
			{
				deck201Used = true;
				break;
			}
			if (i < SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count - 1 && SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i].deck_id > 201 && SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i].deck_id != SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i + 1].deck_id)
			{
				nextDeckId = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i].deck_id + 1;
				break;
			}
		}
		if (!deck201Used)
		{
			return 201;
		}
		if (nextDeckId > 0)
		{
			return nextDeckId;
		}
		return SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count - 1].deck_id + 1;
	}
}
