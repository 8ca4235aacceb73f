/*
 * Plays the versus intro that opens a battle and then removes itself. SetPlayer fills the name and
 * picture on one side for each player. PlayVSEffect starts a coroutine that shakes both
 * backgrounds, slides the pictures and names in from their own edges, lets them drift and then
 * sends them off the opposite side. After a 3 s BattleWait the object is deactivated and
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleVSEffect : MonoBehaviour
{
    [Tooltip("プレイヤーBG Image"),SerializeField] private RectTransform playerBGRect;
    [Tooltip("相手プレイヤーBG Image"),SerializeField] private RectTransform enemyBGRect;
    [Tooltip("プレイヤーイメージ Image"),SerializeField] private RectTransform playerRect;
    [Tooltip("相手プレイヤーイメージ Image"),SerializeField] private RectTransform enemyRect;
    [Tooltip("プレイヤー名 Text"),SerializeField] private RectTransform playerNameRect;
    [Tooltip("相手プレイヤー名 Text"),SerializeField] private RectTransform enemyNameRect;

    public void PlayVSEffect()
    {
        StartCoroutine(AnimationStart());
    }

    public void SetPlayer(BattleMain.BattlePlayer player)
    {
        Image targetImage;

        // isThisSide chooses whether the left (player) or right (enemy) slots receive the name and
        // picture.
        if (player.isThisSide) {
            playerNameRect.GetComponent<Text>().text = player.jobCard.name;
            targetImage = playerRect.GetComponent<Image>();
        }
        else {
            enemyNameRect.GetComponent<Text>().text = player.jobCard.name;
            targetImage = enemyRect.GetComponent<Image>();
        }

        // The same vsImageName is looked up in the "enemy" bundle when enemyData is set, and in
        // the "job" bundle otherwise.
        if(player.enemyData == null) {
            targetImage.sprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("job", player.jobCard.vsImageName);
        }else {
            targetImage.sprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("enemy", player.jobCard.vsImageName);
        }
    }

    private IEnumerator AnimationStart()
    {
        float speed = BattleWait.timeScale;

        var mainTrans = GetComponent<RectTransform>();

        var trans = enemyBGRect;
        // Each background tweens toward its mirrored x position, 15 iterations of 0.2 s, which is
        // 3 s at speed 1.
        var toPos = new Vector3(-trans.localPosition.x, trans.localPosition.y, trans.localPosition.z);
        {
            var tween = new GoTween(trans, 0.2f, new GoTweenConfig().localPosition(toPos).setIterations(15));
            tween.timeScale = speed;
            Go.addTween(tween);
        }

        var trans2 = playerBGRect;
        var toPos2 = new Vector3(-trans2.localPosition.x, trans2.localPosition.y, trans2.localPosition.z);
        {
            var tween = new GoTween(trans2, 0.2f, new GoTweenConfig().localPosition(toPos2).setIterations(15));
            tween.timeScale = speed;
            Go.addTween(tween);
        }


        System.Action<RectTransform> moveAction = (_trans) => {
            var nowPos = _trans.localPosition;

            var width = mainTrans.sizeDelta.x;
            var width2 = mainTrans.sizeDelta.x;
            var add = 16.0f;
            // Elements left of centre enter from the left and leave to the right; the others do
            // the reverse. For example, with a width of 1280 and x = -300, the element starts at
            // -1580, slides to -300, drifts to -284 and exits to 980.
            if (_trans.localPosition.x < 0.0f) {
                width = -width;
            }
            else {
                add = -add;
                width2 = -width2;
            }

            var pos1 = new Vector3(nowPos.x + width, nowPos.y, nowPos.z);
            var pos2 = new Vector3(nowPos.x, nowPos.y, nowPos.z);
            var pos3 = new Vector3(nowPos.x + add, nowPos.y, nowPos.z);
            var pos4 = new Vector3(nowPos.x + width2, nowPos.y, nowPos.z);
            _trans.localPosition = pos1;



            var tween1 = new GoTween(_trans, 0.6f, new GoTweenConfig().localPosition(pos2));
            // 0.6 s + 2.2 s + 0.2 s adds up to the 3 s waited below.
            var tween2 = new GoTween(_trans, 2.2f, new GoTweenConfig().localPosition(pos3));
            var tween3 = new GoTween(_trans, 0.2f, new GoTweenConfig().localPosition(pos4));

            var chain = new GoTweenChain();
            chain.append(tween1).append(tween2).append(tween3);
            chain.autoRemoveOnComplete = true;
            chain.timeScale = speed;
            chain.play();

        };

        moveAction(playerRect);
        moveAction(enemyRect);
        moveAction(playerNameRect);
        moveAction(enemyNameRect);

        // The wait counts game time through BattleWait, so it honours pause and the current
        // timeScale.
        yield return new BattleWait(3.0f);

        gameObject.SetActive(false);

        // Deactivated at once, then destroyed 0.1 s later.
        Destroy(gameObject, 0.1f);
    }
}
