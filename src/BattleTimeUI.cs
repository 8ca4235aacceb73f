/*
 * Counts the battle clock down each frame while started and not paused, scaled by
 * BattleWait.timeScale. The label is rewritten only when the whole-second value changes, in
 * minutes:seconds form; e.g. 125.4 shows "2:05".
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// バトル時間UI制御
/// </summary>
public class BattleTimeUI : MonoBehaviour {
	// Datas
	[SerializeField, Tooltip("時間表示Text")]
	private Text timeText;


	// Vars
	private bool isCounterStart = false;
	public bool IsCounterStart {
		get{ return isCounterStart; }
		set{ isCounterStart = value; }
	}
	private float _battleTime = 0f;
	public float BattleTime {
		get {
			return _battleTime;
		}
		set {
			if( _battleTime < 0 ) {
				_battleTime = 0;
			}

			int after = (int)value;
			int before = (int)_battleTime;
			_battleTime = value;

			// Comparing truncated seconds keeps the label from being rebuilt every frame.
			if( before != after ) {
				string text = string.Empty;
				int m = (int)_battleTime / 60;
				int s = (int)_battleTime % 60;
				text = m.ToString() + ":" + s.ToString( "D2" );
				timeText.text = text;
			}
		}
	}

	public string BattleTimeString {
		get{
			return timeText.text;
		}
	}

	private void Update() {
		if (isCounterStart && !BattleWait.isPause ) {
			BattleTime -= Time.deltaTime * BattleWait.timeScale;
		}
	}
}
