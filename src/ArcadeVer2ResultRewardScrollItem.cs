/*
 * Holds a result reward row's type text and its rewardCase object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2ResultRewardScrollItem : MonoBehaviour {
	public Text txtRewardType;

	public GameObject rewardCase;
}
