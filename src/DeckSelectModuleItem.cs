/*
 * Holds one deck row's UI parts and the deck its select button sends when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckSelectModuleItem : MonoBehaviour
{
    public Image imgIcon;
    public Button btnSelect;
    public Text txtName;
    public Image imgGrayout;

    public UserDeckData userDeckData = new UserDeckData();
}
