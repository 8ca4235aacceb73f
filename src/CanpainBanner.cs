/*
 * Rebuilds the banner row. Existing children of bannerParent are destroyed, then one prefab per
 * BannerData is added, labelled with banner_url, whose button opens that data's link.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ホームのキャンペーンバナー。タップでリンク先を開く
/// </summary>
public class CanpainBanner : MonoBehaviour
{
	[SerializeField] private GameObject bannerParent;
	[SerializeField] private GameObject bannerPrefab;

	public void CreateBanner(List<BannerData> bannerList)
	{
		foreach (Transform child in bannerParent.transform) {
			Destroy(child.gameObject);
		}
		foreach (BannerData data in bannerList) {
			GameObject banner = Instantiate(bannerPrefab, bannerParent.transform, false);
			banner.name = "Banner";
			banner.GetComponentInChildren<Text>().SetText(data.banner_url);
			// Copied to a local so each listener keeps its own banner's link.
			string link = data.link;
			banner.GetComponent<Button>().onClick.AddListener(() => Application.OpenURL(link));
		}
	}
}
