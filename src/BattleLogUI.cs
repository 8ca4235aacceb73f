/*
 * Keeps a scrolling battle log panel that other code writes to through the static AddLog. The most
 * recently started instance receives the lines, and lines sent before any Start are dropped. Each
 * line is a clone of a hidden template text stacked under the previous one. Clicking toggles the
 * background once at least one line exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using BattleEnum;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleLogUI : MonoBehaviour, IPointerClickHandler{
    [SerializeField]
    private GameObject bgObject;
    [SerializeField]
    private GameObject ScrollObject;
    [SerializeField]
    private GameObject textObject;
    [SerializeField]
    private Scrollbar scrollbar; 
    private static BattleLogUI _instance;
    private List<Text> TextList;

    public static void AddLog(string text)
    {
        if (_instance != null) _instance.AddText(text);
        return;
    }

    /// <summary>
    /// The first line takes the template's y, and each later one sits at the previous line's y
    /// minus its height.
    /// </summary>
    private void AddText(string text)
    {
        var rect = ScrollObject.GetComponent<RectTransform>();
        float offset = 0f;
        if (TextList.Count == 0)
        {
            offset = textObject.transform.localPosition.y;
        }
        else
        {
            Text lastText = TextList[TextList.Count - 1];
            offset = lastText.transform.localPosition.y - lastText.rectTransform.sizeDelta.y;
        }
        GameObject textClone = GameObject.Instantiate(textObject);
        textClone.SetActive(true);
        textClone.transform.localPosition = new Vector2(0, offset);
        textClone.transform.SetParent(rect, false);
        Text  cloneText = textClone.GetComponent<Text>();
        cloneText.text = text;
        TextList.Add(cloneText);

        // When twice the new line's depth exceeds the content height (for example, depth 250 with
        // height 400), the content grows by 200, every line including the new one shifts up 100,
        // and the scrollbar is set to 0.
        if(rect.sizeDelta.y < -offset*2)
        {
            foreach(Text t in TextList)
            {
                t.transform.localPosition = new Vector2(t.transform.localPosition.x, t.transform.localPosition.y + 100);
            }
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y + 200);
            scrollbar.value = 0;
        }

    }
	// Use this for initialization
	void Start () {
        _instance = this;
        TextList = new List<Text>();
        bgObject.SetActive(false);
        textObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	}

    //クリック操作
    public void OnPointerClick(PointerEventData data) {
        if (TextList.Count > 0)
        {
            // XOR with true flips the current active state.
            bgObject.SetActive(bgObject.activeSelf ^ true); 
        }
    }
}
