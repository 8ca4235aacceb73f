/*
 * Transform extensions that fetch the tweens targeting a transform through Go.tweensWithTarget and
 * destroy or complete each of them; a null list is skipped.
 */
using UnityEngine;

public static class GoKitEx {
    /// <summary>
    /// オブジェクトに付随するトゥイーンを削除する
    /// </summary>
    public static void TweensDestroy(this Transform self) {
        var l = Go.tweensWithTarget(self, true);
        if (l != null) {
            foreach (var v in l) {
                v.destroy();
            }
        }
    }

    /// <summary>
    /// オブジェクトに付随する未完了トゥイーンを全て完了させる
    /// </summary>
    public static void TweensComplete(this Transform self) {
        var l = Go.tweensWithTarget(self, true);
        if (l != null) {
            foreach (var v in l) {
                v.complete();
            }
        }
    }
}
