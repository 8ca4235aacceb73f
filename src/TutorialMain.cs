/*
 * Runs each time the scene starts. It reads and clears the battle result left in UserData, reports
 * a win to the server and waits for the new count, then picks the next scene from TutorialCount.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// チュートリアルシーン: UserData.TutorialCount 番のチュートリアルバトルを始め (BattleMain が text バンドルの
/// Battle.GetTutorialTextName から組む)、戻ってきたら結果 (UserData.IsClear) を見て次へ。勝てばサーバー (qst1220) が
/// 数え、4回終わったらメインページへ。負け・引き分けは同じバトルをやり直す。
/// </summary>
public class TutorialMain : SceneRoot
{
	public const int TUTORIAL_MAX = 4;	// LoginSystem と同じ: 4 未満の間チュートリアル

	public override IEnumerator SceneStart()
	{
		UserData userData = SingletonMonoBehaviour<UserData>.Instance;
		// IsClear 0〜2: バトルから戻った (BattleMain が入れる)。-1: 結果無し
		int isClear = userData.IsClear;
		// Cleared at once, so a later start of this scene without a battle does not read the same
		// result again.
		userData.IsClear = -1;
		if (isClear == 1) {
			// isDone is set only in the success callback, so with no reply the loop below yields
			// every frame.
			bool isDone = false;
			Dictionary<string, object> param = new Dictionary<string, object> {
				{ "node_param", new Dictionary<string, object> { { "code", "qst1220" }, { "win", isClear } } }
			};
			SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect(ConnectionCode.qst1220, param, (string success) => {
				Dictionary<string, object> nodeData = Json.Deserialize(success) as Dictionary<string, object>;
				// The server's tutorial_count replaces TutorialCount; the client does not add one
				// itself.
				userData.TutorialCount = System.Convert.ToInt32(nodeData["tutorial_count"]);
				isDone = true;
			});
			while (!isDone) {
				yield return null;
			}
		}

		// For example, with TutorialCount 3 after the reply, 3 < 4 sends the player to battle
		// again, and at 4 the main page follows.
		if (userData.TutorialCount < TUTORIAL_MAX) {
			userData.Battletype = BattleMode.TUTORIAL;
			SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.BATTLE, true);
		}
		else {
			SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true);
		}
	}

	public override IEnumerator SceneEnd()
	{
		yield return null;
	}
}
