/*
 * Shows progress toward the next grade, and reveals a detail panel while a press is held for 0.3
 * seconds or longer. Init looks up the grade's trophy threshold and fills the hint text and bar,
 * or marks the module as maxed, after which presses do nothing. A pointer press starts a timer
 * that Update advances; releasing stops the timer and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NextGradeInfoModule : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    //============================================================ const 定義 START

    private const float longTapCount = 0.3f;

    //============================================================ const 定義 END

    //============================================================ SerializeField START

    [SerializeField]
    private GameObject objNextGradeInfo;
    [SerializeField]
    private Text txtNextTrophyCount;
    [SerializeField]
    private Text txtBarCount;
    [SerializeField]
    private Image imgBar;

    //============================================================ SerializeField END

    private float timer = 0.0f;
    /// <summary>
    /// Kept as a float so nowTrophy / nextTrophy divides as floats, not integers.
    /// </summary>
    private float nowTrophy = 0.0f;
    private int nowGrade = 0;
    private bool flagTimeCount = false;
    private bool flagMax = false;

    /// <summary>
    /// Trophy threshold for each grade, indexed by grade - 1; the trailing 0 marks grade 10 as
    /// having no next grade.
    /// </summary>
    private readonly List<int> trophyCountList = new List<int>()
        {
            50, 100, 250, 400, 600, 800, 1100, 1500, 2000, 0,
        };

    //============================================================ IPointerClickHandler START

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if(flagMax == true)
        {
            return;
        }

        flagTimeCount = true;
        timer = 0;
    }

    /// <summary>
    /// Releasing before 0.3 seconds cancels the pending show; releasing later hides the panel that
    /// was shown.
    /// </summary>
    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (flagMax == true)
        {
            return;
        }

        flagTimeCount = false;
        Animation(false);
    }

    //============================================================ IPointerClickHandler END

    //============================================================ 初期化関数 START

    public void Init(int someNowTrophy, int someGrade)
    {
        nowTrophy = someNowTrophy;
        nowGrade = someGrade;

        // Grade must be 1 or higher. A grade past the list (grade L) shows no hint, as the 0 entry.
        if(nowGrade > trophyCountList.Count || trophyCountList[nowGrade -1] == 0)
        {
            flagMax = true;
            return;
        }
        // Example: grade 3 uses 250, so with 180 trophies the hint shows 70 remaining, the bar
        // text reads 180 / 250 and the fill is 0.72.
        int nextTrophy = trophyCountList[nowGrade - 1];
        txtNextTrophyCount.SetText("次のGRADEまで\n{0}pt", nextTrophy - nowTrophy);

        txtBarCount.SetText("{0} / {1}", nowTrophy, nextTrophy);

        float barValue = nowTrophy / nextTrophy;
        // Caps the fill at 1 once trophies reach or pass the threshold.
        if(barValue >= 1.0f)
        {
            barValue = 1;
        }
        imgBar.fillAmount = barValue;
    }

    //============================================================ 初期化関数 END

    //============================================================ MonoBehaviour関数 START

    private void Update()
    {
        if (flagTimeCount == true)
        {
            timer += Time.deltaTime;

            // Clearing flagTimeCount makes the panel open once per press and stops further checks
            // until the next pointer down.
            if (timer >= longTapCount)
            {
                Animation(true);
                flagTimeCount = false;
            }
        }
    }

    //============================================================ MonoBehaviour関数 END

    //============================================================ 演出関数 START

    void Animation(bool someOpenOrClose)
    {
        if(someOpenOrClose == true)
        {
            objNextGradeInfo.SetActive(true);
        }
        else
        {
            objNextGradeInfo.SetActive(false);
        }
    }

    //============================================================ 演出関数 END
}
