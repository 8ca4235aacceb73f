/*
 * Unity runs the Start coroutine once the object is live. After the wait it hands over to
 * SceneController. SceneStart and SceneEnd end at once and add no transition work of their own.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 表示するだけのシーン (ロゴ、ログインボーナス) のルート。waitTime 秒表示したら nextScene へ進む
/// </summary>
public class AutoNextScene : SceneRoot
{
	public SceneName nextScene;

	public float waitTime = 2.0f;

	public override IEnumerator SceneStart()
	{
		yield break;
	}

	public override IEnumerator SceneEnd()
	{
		yield break;
	}

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(waitTime);
		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(nextScene, true);
	}
}
