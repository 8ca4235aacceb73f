/*
 * Handles a click on one deck slot of a job. The slot's id in Deckunitcontroller2.Jobnode decides
 * whether a DeckMenuModal opens in new-deck or existing-deck mode, and for an existing deck the
 * panel hands over its id, name and leader sprite and fills the menu's cost graph from the deck's
 * cards.
 */
using PrideTor;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;

public class DeckPanel : MonoBehaviour
{
    public Text DeckName;
    public DeckUnitController2 Deckunitcontroller2;
    public Image LeaderImage;
    public JobNode Jobnode;

    public int ThisIndex;
    public JOB_TYPE Jobtype;

    // Use this for initialization
    void Start()
    {
        // Start replaces any inspector value with the component on the scene object named
        // DeckUnitController2.
        Deckunitcontroller2 = GameObject.Find("DeckUnitController2").GetComponent<DeckUnitController2>();
    }

    //クリックボタン処理
    public void OnClickThisButton()
    {
        int jobindex = 0;
        switch (Jobtype)
        {
            case JOB_TYPE.NINJA:
                jobindex = 1;
                break;
            case JOB_TYPE.ELF:
                jobindex = 2;
                break;
            case JOB_TYPE.PRIEST:
                jobindex = 3;
                break;
        }
        // Id 0 marks an empty slot and opens the new-deck menu with an all-zero graph; ids of 200
        // or more open the edit menu; ids from 1 to 199 open nothing.
        if (Deckunitcontroller2.Jobnode[jobindex].DeckID[ThisIndex] == 0)
        {
            var prefab = Deckunitcontroller2.DeckMenuModalPrefab;
            var modalObject = ModalWindow.ModalObject(prefab, "Modal BG", "Modal Main", null, null);
            var deckunitmenu = modalObject.GetComponent<DeckMenuModal>();
            deckunitmenu.Init(true);
            deckunitmenu.Jobtype = Jobtype;
            deckunitmenu.Deckunitcontroller2 = Deckunitcontroller2;
            deckunitmenu.Costgraph.Setup(0, 0, 0, 0, 0, 10);
        }
        else if (Deckunitcontroller2.Jobnode[jobindex].DeckID[ThisIndex] >= 200)
        {
            var prefab = Deckunitcontroller2.DeckMenuModalPrefab;
            var modalObject = ModalWindow.ModalObject(prefab, "Modal BG", "Modal Main", null, null);
            var deckunitmenu = modalObject.GetComponent<DeckMenuModal>();
            deckunitmenu.Init(false);
            deckunitmenu.Jobtype = Jobtype;
            deckunitmenu.Deckunitcontroller2 = Deckunitcontroller2;
            deckunitmenu.SelectedDeckID = Deckunitcontroller2.Jobnode[jobindex].DeckID[ThisIndex];
            deckunitmenu.SelectedLeaderSprite = Deckunitcontroller2.Jobnode[jobindex].LeaderGraphic[ThisIndex].sprite;
            deckunitmenu.SelectedDeckName = Deckunitcontroller2.Jobnode[jobindex].DeckName[ThisIndex].text;

            UserDeckData data = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == Deckunitcontroller2.Jobnode[jobindex].DeckID[ThisIndex]);

            var cards = data.card_map
                .Select(index => SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(status => status.index == index))
                .Where(card => card != null)
                .ToList();

            // Range(2, 5) yields costs 2 to 6, and the cost 6 bucket also counts higher costs
            // while costs below 2 are left out; for card costs 1, 3, 6 and 8 the counts are 0, 1,
            // 0, 0, 2.
            List<int> counts = Enumerable.Range(2, 5)
                .Select(cost => cards.Count(card => card.cost == cost || (cost == 6 && card.cost > 6)))
                .ToList();

            deckunitmenu.Costgraph.Setup(counts[0], counts[1], counts[2], counts[3], counts[4], 10);
        }
    }
}
