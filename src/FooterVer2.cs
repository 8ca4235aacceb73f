/*
 * Wires each footer button once and disables the one for the current scene. A press is ignored
 * while flagFooterButtonStop is set or when it targets the current scene. Otherwise the press sets
 * the stop flag, starts the scene change and then runs any special process. Init clears the
 * special process, so one set by SettingSpecialProcessAll lasts only until the next Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面下部のフッター。ボタンでフッターのあるシーンへ移動する
/// </summary>
public class FooterVer2 : MonoBehaviour
{
	public enum ButtonType
	{
		None,
		Main,
		Quest,
		Arcade,
		Synthesis,
		Gacha,
		Menu,
	}

	public enum SpecialProcessType
	{
		SpecialAfterNormal,
	}

	[SerializeField] private Button btnMain;
	[SerializeField] private Button btnQuest;
	[SerializeField] private Button btnArcade;
	[SerializeField] private Button btnSynthesis;
	[SerializeField] private Button btnGacha;
	[SerializeField] private Button btnMenu;

	/// <summary>
	/// true の間はボタンを押しても何もしない (シーン遷移中など)
	/// </summary>
	public bool flagFooterButtonStop;

	private ButtonType nowButtonType = ButtonType.None;
	private Action specialProcess;
	private bool isEventSet;

	/// <summary>
	/// 今いるシーンのボタンを選択状態にする。スペシャル処理は消える
	/// </summary>
	public void Init(ButtonType type)
	{
		nowButtonType = type;
		specialProcess = null;
		// isEventSet keeps repeated Init calls from adding the listeners again.
		if (!isEventSet) {
			isEventSet = true;
			SetButton(btnMain, ButtonType.Main, SceneName.MAINPAGE);
			SetButton(btnQuest, ButtonType.Quest, SceneName.QUEST);
			SetButton(btnArcade, ButtonType.Arcade, SceneName.ARCADE);
			SetButton(btnSynthesis, ButtonType.Synthesis, SceneName.CARDMANEGEMENT);
			SetButton(btnGacha, ButtonType.Gacha, SceneName.GACHA);
			SetButton(btnMenu, ButtonType.Menu, SceneName.MENU);
		}
		btnMain.interactable = type != ButtonType.Main;
		btnQuest.interactable = type != ButtonType.Quest;
		btnArcade.interactable = type != ButtonType.Arcade;
		btnSynthesis.interactable = type != ButtonType.Synthesis;
		btnGacha.interactable = type != ButtonType.Gacha;
		btnMenu.interactable = type != ButtonType.Menu;
	}

	/// <summary>
	/// どのボタンでも、通常のシーン移動のあとに action を実行する
	/// </summary>
	public void SettingSpecialProcessAll(Action action, SpecialProcessType type)
	{
		specialProcess = action;
	}

	private void SetButton(Button button, ButtonType type, SceneName scene)
	{
		button.onClick.AddListener(() => {
			if (flagFooterButtonStop || nowButtonType == type) {
				return;
			}
			// The flag is set before the scene change and not cleared here, so further presses
			// stay ignored until something else resets it.
			flagFooterButtonStop = true;
			// The action is read before GotoNextScene runs, so the one that was set at press time
			// is the one executed.
			Action special = specialProcess;
			SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(scene, true);
			if (special != null) {
				special();
			}
		});
	}
}
