/*
 * Splits the text at the first "<br>" into a title and a body, so "A<br>x<br>y" gives the title
 * "A" and a two-line body. Text without "<br>" makes Substring throw.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubEpisodePopup : MonoBehaviour {
    [SerializeField] Text bodyTxt;
    [SerializeField] Text titleTxt;
    

    public void Init(string txtData){
        string bodyTxtTMP = txtData.Replace(@"<br>","\n");
        string titleTXTTmp = bodyTxtTMP.Substring(0,bodyTxtTMP.IndexOf("\n"));
        titleTxt.text = titleTXTTmp;
        bodyTxtTMP = bodyTxtTMP.Replace(titleTXTTmp +"\n", string.Empty);
        bodyTxt.text = bodyTxtTMP;
        
    }
}
