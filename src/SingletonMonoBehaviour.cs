/*
 * Finds the single scene object of type T on first access and caches it. If none exists, it logs
 * an error and returns null, and the next access searches again.
 */
using UnityEngine;

/// <summary>
/// シーンに一つだけ置く MonoBehaviour のシングルトン。Instance はシーンから探し、生成はしない。
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null) {
					Debug.LogError(typeof(T) + " is nothing");
				}
			}
			return instance;
		}
	}
}
