/*
 * Holds a reward row's condition text and its rewardCase object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2RewardScrollItem : MonoBehaviour {
	public Text txtCondition;

	public GameObject 	rewardCase;
}
