/*
 * Sets up one job column: its picture, its rank display and the job type of each deck panel.
 * UpdateItem turns a column index into a job type and calls Init. Init gets the sprite from the
 * static table, passes a fixed per-type number to RankView.SetRank and copies the type to every
 * DeckPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JobNode : MonoBehaviour
{
	private class AssetInfo
	{
		public string bundleName;

		public string fileName;
	}

	/// <summary>
	/// Picture for each of the four job types, all taken from the "job" bundle.
	/// </summary>
	private static readonly Dictionary<JOB_TYPE, AssetInfo> m_jobImageAsset = new Dictionary<JOB_TYPE, AssetInfo>
	{
		{
			JOB_TYPE.FIGHTER,
			new AssetInfo
			{
				bundleName = "job",
				fileName = "job_im_main11"
			}
		},
		{
			JOB_TYPE.NINJA,
			new AssetInfo
			{
				bundleName = "job",
				fileName = "job_im_main21"
			}
		},
		{
			JOB_TYPE.ELF,
			new AssetInfo
			{
				bundleName = "job",
				fileName = "job_im_main31"
			}
		},
		{
			JOB_TYPE.PRIEST,
			new AssetInfo
			{
				bundleName = "job",
				fileName = "job_im_main41"
			}
		}
	};

	[SerializeField]
	private Image m_jobImage;

	public Text[] DeckName;

	public Image[] LeaderGraphic;

	public Image[] LeaderShadow;

	public int[] DeckID;

	[SerializeField]
	private JOB_TYPE Jobtype;

	public DeckUnitController2 Deckunitcontroller2;

	[SerializeField]
	private RankView Rankview;

	public DeckPanel[] Deckpanel;

	private void Init(JOB_TYPE type)
	{
		// When the controller is not assigned, it is looked up by the object name
		// "DeckUnitController2".
		if (Deckunitcontroller2 == null)
		{
			Deckunitcontroller2 = GameObject.Find("DeckUnitController2").GetComponent<DeckUnitController2>();
		}
		Jobtype = type;
		AssetInfo assetInfo = m_jobImageAsset[type];
		if (assetInfo != null)
		{
			m_jobImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>(assetInfo.bundleName, assetInfo.fileName);
		}
		if (Jobtype == JOB_TYPE.FIGHTER)
		{
			Rankview.SetRank(11, Jobtype);
		}
		else if (Jobtype == JOB_TYPE.NINJA)
		{
			Rankview.SetRank(21, Jobtype);
		}
		else if (Jobtype == JOB_TYPE.ELF)
		{
			Rankview.SetRank(31, Jobtype);
		}
		else if (Jobtype == JOB_TYPE.PRIEST)
		{
			Rankview.SetRank(41, Jobtype);
		}
		// The job type is copied to every panel, so the panels match this column.
		for (int i = 0; i < Deckpanel.Length; i++)
		{
			Deckpanel[i].Jobtype = Jobtype;
		}
	}

	public void UpdateItem(int itemIndex)
	{
		JOB_TYPE type = JOB_TYPE.COMMON;
		switch (itemIndex)
		{
		case 0:
			type = JOB_TYPE.FIGHTER;
			break;
		case 1:
			type = JOB_TYPE.NINJA;
			break;
		case 2:
			type = JOB_TYPE.ELF;
			break;
		case 3:
			type = JOB_TYPE.PRIEST;
			break;
		// An index other than 0 to 3 logs an error, and Init is still called with COMMON.
		default:
			Debug.LogError("Unknown Job Index = " + itemIndex);
			break;
		}
		Init(type);
	}
}
