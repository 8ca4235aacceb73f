/*
 * Drives the title scene. On Start it plays one of five opening voices picked at random, starts
 * the title BGM and shows the app version. A tap stops the BGM, plays a sound effect and moves to
 * the login scene, and the menu button opens modalPrefab. SceneStart and SceneEnd only wait one
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleSceneController : SceneRoot
{
	public const string BGM = "bgm100";
	public const string SE = "se101";
	public const string VOICE_1 = "voice_op_001";
	public const string VOICE_2 = "voice_op_002";
	public const string VOICE_3 = "voice_op_003";
	public const string VOICE_4 = "voice_op_004";
	public const string VOICE_5 = "voice_op_005";

	[SerializeField, Tooltip("Text")]
	private Text verText;
	//モーダル
	public GameObject modalPrefab;

	void Start ()
	{
		string[] voices = new[]
		{
			VOICE_1,
			VOICE_2,
			VOICE_3,
			VOICE_4,
			VOICE_5,
		};

		// Random.Range with integers excludes the upper bound, so the index runs from 0 to 4 and
		// every voice can be picked.
		string voice = voices[Random.Range(0, voices.Length)];
		SingletonMonoBehaviour<SoundManager>.Instance.PlayVOICE(voice);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(BGM, 2);

		// バージョン表記
		verText.text = string.Format("ver{0}", Application.version);
	}

	public override IEnumerator SceneStart()
	{
		yield return null;
	}

	public override IEnumerator SceneEnd()
	{
		yield return null;
	}

	public void OnClickThisObject()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(true);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE);
		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.LOGIN, true);
	}

	// メニューボタン クリック時のアクション
	public void OnClickMenuButton()
	{
		ModalWindow.ModalObject(modalPrefab, "Menu", "Window", "CloseButton", null);
	}

}
