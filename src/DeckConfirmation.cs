/*
 * Fills a read-only deck view from cached user data. CreateDeckList looks up a deck by id, shows
 * the job's rank through RankDraw and the job's battle image from an asset bundle, turns the
 * deck's card indices into card records for the fixed row of DeckSetCard slots, and prints the
 * mean card cost. DeckMenuModal calls CreateDeckList right after opening this modal, and
 * OnClickCloseButton closes it.
 */
using PrideTor;

using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class DeckConfirmation : MonoBehaviour
{
    /// <summary>
    /// Maps each of the four jobs to the bundle and asset name of its battle image; CreateDeckList
    /// reads it with m_jobType as the key.
    /// </summary>
    private static readonly Dictionary<JOB_TYPE, AssetInfo> m_jobImageAsset = new Dictionary<JOB_TYPE, AssetInfo>()
    {
        { JOB_TYPE.FIGHTER , new AssetInfo { bundleName = "job", fileName = "job_im_battle11" } },
        { JOB_TYPE.NINJA , new AssetInfo { bundleName = "job", fileName = "job_im_battle21" } },
        { JOB_TYPE.ELF , new AssetInfo { bundleName = "job", fileName = "job_im_battle31" } },
        { JOB_TYPE.PRIEST , new AssetInfo { bundleName = "job", fileName = "job_im_battle41" } },
    };

    private class AssetInfo
    {
        public string bundleName;
        public string fileName;
    }

    private JOB_TYPE m_jobType;

    [SerializeField] private CardImageUI cardImagePrefab;

    [SerializeField] private DeckSetCard[] Decksetcard;

    [SerializeField] private Image m_jobImage;

    // 職ランク
    [SerializeField] private NumberUI m_rankNumber;

    [SerializeField] private Text CostAverageVelue;

    public void OnClickCloseButton()
    {
        ModalWindow.SetClose(gameObject);
    }

    // デッキリストをセットする
    public void CreateDeckList(int userdeckid)
    {
        var deckData = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == userdeckid);
        // job_id picks both the job and its row in NowJobStatus: 11→0, 21→4, 31→7, 41→10. Any other
        // id leaves m_jobType as it was.
        if (deckData.job_id == 11)
        {
            RankDraw(0);
            m_jobType = JOB_TYPE.FIGHTER;
        }
        else if (deckData.job_id == 21)
        {
            RankDraw(4);
            m_jobType = JOB_TYPE.NINJA;
        }
        else if (deckData.job_id == 31)
        {
            RankDraw(7);
            m_jobType = JOB_TYPE.ELF;
        }
        else if (deckData.job_id == 41)
        {
            RankDraw(10);
            m_jobType = JOB_TYPE.PRIEST;
        }

        AssetInfo jobImageAssetInfo = m_jobImageAsset[m_jobType];
        if (jobImageAssetInfo != null)
        {
            m_jobImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>(
                jobImageAssetInfo.bundleName, jobImageAssetInfo.fileName);
        }

        // Card indices with no matching entry in Usercarddata are dropped, so the list can be
        // shorter than card_map, and the slots, the first-card flag and the average below count
        // only cards that were found.
        var cardDeclist = deckData.card_map
                        .Select(index => SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(userdata => userdata.index == index))
                        .Where(card => card != null)
                        .ToList();

        for (int i = 0; i < Decksetcard.Length; i++)
        {
            if (i < cardDeclist.Count)
            {
                Decksetcard[i].gameObject.SetActive(true);
                // Only slot zero is passed true as its last argument; slots past the end of the
                // card list are hidden so a shorter deck leaves no stale cards.
                Decksetcard[i].Init(cardImagePrefab, cardDeclist[i], (i == 0));
            }
            else
            {
                Decksetcard[i].gameObject.SetActive(false);
            }
        }

        float cost = cardDeclist.Sum(card => card.cost);
        // Dividing the float total gives a fractional mean; for costs 2, 3 and 5 the total is 10
        // and format F1 shows 3.3.
        var costAverage = cost / cardDeclist.Count;
        CostAverageVelue.text = costAverage.ToString("F1");
    }

    public void RankDraw(int jobindex)
    {
        // jobindex selects the row of NowJobStatus, and the level read there is shown as the rank
        // number.
        m_rankNumber.Number = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[jobindex].Joblevel;
    }
}
