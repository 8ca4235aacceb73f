using UnityEngine;
using System.Collections;

/// <summary>
/// シーンの機能クラス
/// </summary>
public abstract class SceneRoot: MonoBehaviour
{
    /// <summary>
    /// シーンの開始処理。引数としてnextSceneを受け取らない理由は、シーンの遷移順が違う事がある処理に対応させるため。
    /// </summary>
    /// <returns>The start.</returns>
    public abstract IEnumerator SceneStart();

    /// <summary>
    /// シーンの終了処理。引数としてnextSceneを受け取らない理由は、シーンの遷移順が違う事がある処理に対応させるため。
    /// </summary>
    /// <returns>The end.</returns>
    public abstract IEnumerator SceneEnd();
}
