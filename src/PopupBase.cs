/*
 * Base component for popups, holding one public reference, popupMain, to the popup's main
 * GameObject.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour {

	public GameObject popupMain = null;

 
}
