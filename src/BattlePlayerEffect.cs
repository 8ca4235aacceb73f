/*
 * Shows or hides a player effect made of a particle system plus an Image whose alpha pulses
 * between transparent and opaque while shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// プレイヤーエフェクト
/// </summary>
public class BattlePlayerEffect : MonoBehaviour
{
    [Header("パーティクル")]
    [SerializeField]
    [Tooltip("ParticleSystem")]
    ParticleSystem particle;

    Image image;

    Color toColor;
    Color fromColor;

    void Start()
    {
        image = GetComponent<Image>();

        // Both colors keep the Image's RGB from the scene and differ only in alpha, so the pulse
        // never changes hue.
        Color c = image.color;
        toColor = new Color(c.r, c.g, c.b, 1.0f);
        fromColor = new Color(c.r, c.g, c.b, 0);

        View(false);
    }

	// 表示
    public void View(bool isView)
    {
        if(isView)
        {
            particle.Play();
            image.color = fromColor;

            // Fades alpha from 0 to 1 over 0.5 seconds and back, looping forever, at the battle
            // time scale.
            GoTween tween = new GoTween(image, 0.5f,
                new GoTweenConfig().colorProp("color", toColor).setIterations(-1, GoLoopType.PingPong));
                
            tween.timeScale = BattleWait.timeScale;
            Go.addTween(tween);
        }
        else
        {
            particle.Stop();

            // Removing every tween on the image stops the endless pulse; the alpha is then reset
            // to transparent.
            List<GoTween> list = Go.tweensWithTarget(image);
            if(list != null)
            {
                foreach (GoTween tween in list)
                {
                    tween.destroy();
                }
            }
            
            image.color = fromColor;
        }
    }

}
