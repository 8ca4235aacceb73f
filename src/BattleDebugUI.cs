/*
 * Builds one button per menu entry, pairing debugMenus[i] with debugActions[i] by position. A
 * click runs that action and then destroys the whole menu object, so the menu serves a single
 * choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグメニュー: 項目ごとのボタン。押すとその処理をしてウィンドウを閉じる
/// </summary>
public class BattleDebugUI : MonoBehaviour
{
	[SerializeField] private GameObject buttonPrefab;

	public void Initialize(List<string> debugMenus, List<Action> debugActions)
	{
		for (int i = 0; i < debugMenus.Count; i++) {
			// The local copy gives each lambda its own action.
			Action action = debugActions[i];
			GameObject buttonObject = Instantiate(buttonPrefab, transform, false);
			buttonObject.name = debugMenus[i];
			buttonObject.GetComponentInChildren<Text>().text = debugMenus[i];
			buttonObject.GetComponent<Button>().onClick.AddListener(() => {
				action();
				Destroy(gameObject);
			});
		}
	}
}
