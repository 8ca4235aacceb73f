/*
 * Sets frame rate, input and screen orientation at startup and starts the sound system. When the
 * app pauses or quits, it schedules a local notification for when LP will be full again.
 * LocalNotificationMain reads the user's data, GetGainTime turns it into a delay in seconds, and
 * the notification is scheduled only when that delay is positive. When the app resumes, every
 * pending notification is cancelled. It also offers coroutines that run an action after a delay or
 * at the end of a frame.
 */
using System;
using System.Collections;
using UnityEngine;
using LocalNotification;

/// <summary>
/// ゲーム全般を司る管理スクリプト。
/// フレームレート/画面回転の設定、バックグラウンド移行時の通知予約などといったゲーム毎に違う処理を記述するファイル
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
    private void Start()
    {
        Application.targetFrameRate = 60;         // フレームレート指定
        // vSync is turned off so it does not override the targetFrameRate set above.
        QualitySettings.vSyncCount = 0;        // 垂直同期は無効
        Input.multiTouchEnabled = false;        // マルチタップ禁止

        SingletonMonoBehaviour<SoundManager>.Instance.Init();     // サウンド管理スクリプト初期化
        StartCoroutine(SetScreenOrientation());     // 画面回転の設定
    }

    private IEnumerator SetScreenOrientation()
    {
        // The orientation is read one frame after Start rather than during it.
        yield return null;

        switch (Screen.orientation)
        {
            // Screen.orientationの２つの内容が一部プラットフォームでバグっているため、setter利用時は
            // orientationを一度別の値に変更した上で再度orientationを目的の値にしてからsetterを呼ばないと
            // 何も起こらないことに注意。
            case ScreenOrientation.LandscapeLeft:
            case ScreenOrientation.LandscapeRight:
                // 縦←→縦になることとする
                Screen.orientation = ScreenOrientation.Portrait;
                Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                // Only the two portrait directions stay enabled, so AutoRotation below switches
                // between them alone.
                Screen.autorotateToPortrait = true;
                Screen.autorotateToPortraitUpsideDown = true;

                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
                Screen.orientation = ScreenOrientation.AutoRotation;
                break;
            case ScreenOrientation.AutoRotation:
                // A device already set to AutoRotation is changed only when its screen is wider
                // than tall. Fixed portrait settings are left alone.
                if (Screen.width > Screen.height)   // AutoRotationにしても横長ならば
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                    Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                    Screen.autorotateToPortrait = true;
                    Screen.autorotateToPortraitUpsideDown = true;

                    Screen.autorotateToLandscapeLeft = false;
                    Screen.autorotateToLandscapeRight = false;
                    Screen.orientation = ScreenOrientation.AutoRotation;
                }
                break;
        }
    }

    public float GetIosVersion()
    {
        return -1;
    }

    private void LocalNotificationSetting(bool someIosOrAndroid)
    {
        // The preference defaults to 1, so notifications are on until something stores another
        // value.
        if (EncryptedPlayerPrefs.GetInt("ActionNotice", 1) == 1)
        {
            LocalNotificationMain(someIosOrAndroid);
        }
    }

    private void LocalNotificationSettingForEditor(bool someIosOrAndroid)
    {
        // Always passes the test flag, so it logs the computed time but schedules nothing and
        // ignores the preference.
        LocalNotificationMain(someIosOrAndroid, true);
    }

    private void LocalNotificationMain(bool someIosOrAndroid, bool someTestFlag = false)
    {
        var time = 0;

        try
        {
            time = SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_gain_time;

        }
        catch (Exception e)
        {
            // Any exception while reading the user data is logged and ends scheduling for this
            // call.
            Debug.Log(string.Format("GameManager : {0} : action_point_gain_time : null\nException Message : {1}", someIosOrAndroid ? "LocalNotificationSettingsForIOS" : "LocalNotificationSettingsForAndroid", e.Message));
            return;
        }

        var gainTime = GetGainTime(time);
        Debug.Log(string.Format("GameManager : LocalNotificationSettings : action_point_gain_time : {0}", gainTime));

        if (someTestFlag)
        {
            return;
        }

        // A delay of zero or less means nothing is scheduled.
        if (gainTime > 0)
        {
            if (someIosOrAndroid)
            {
                LocalNotificationManager.SetNotification("ＬＰ最大まで回復！", (int)gainTime, "SET TITLE!");
            }
            else
            {
                LocalNotificationManager.SetNotification("ＬＰ最大まで回復！", (int)gainTime, "ラストグノウシア");
            }
        }
    }

    private long GetGainTime(long someTime)
    {
        // 負の値の場合はそのまま返す
        if (someTime < 0)
        {
            return someTime;
        }

        // Seconds since the user data's time field: now minus the parsed stored time.
        var beforeTime = long.Parse(SingletonMonoBehaviour<UserData>.Instance.Nodehead.time);
        var nowTime = UnixTime.Now();
        var resumeTime = nowTime - beforeTime;

        // 回復までに経過する時間 : (LPMax - LPOfNow) * time
        var actionPointRemainTime = (SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_max - (SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point + 1)) * SingletonMonoBehaviour<UserData>.Instance.ActionPointRemainTime;

        // Example: max 10, current 7, per-point time 300, someTime 120, elapsed 60. This gives
        // (10-8)*300 = 600, then 120+600-60 = 660 s. With current 9 the product is 0, giving
        // 120-60 = 60.
        return actionPointRemainTime > 0 ? (someTime + actionPointRemainTime - resumeTime) : (someTime - resumeTime);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        string str = pauseStatus ? "アプリケーション停止" : "アプリケーション再開";
        Debug.Log("GameManager : OnApplicationPause : " + str);

        if (pauseStatus)
        {
            LocalNotificationSetting(false);
        }
        else
        {
            // On resume every pending notification is cancelled, so none fires while the game is
            // open.
            LocalNotificationManager.CancelAllNotification();
        }
    }

    private void OnApplicationQuit()
    {
        Debug.Log("GameManager : OnApplicationQuit : アプリケーション終了");
        // Cancelling first leaves only the freshly computed notification pending.
        LocalNotificationManager.CancelAllNotification();
        LocalNotificationSetting(false);
    }

    /// <summary>
    /// The caller must pass this to StartCoroutine. The action runs after the given seconds.
    /// </summary>
    public IEnumerator DelayMethod(float someWaitTime, Action someAction)
    {
        yield return new WaitForSeconds(someWaitTime);
        someAction();
    }

    public IEnumerator DelayMethod(Action someAction)
    {
        // Waits until rendering of the current frame has finished before running the action.
        yield return new WaitForEndOfFrame();
        someAction();
    }
}
