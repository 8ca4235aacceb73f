/*
 * Effects are empty GameObjects named after the effect and parented under the lazily created
 * singleton. PlayEffect and non-staying PlayAnimations schedule destruction after the effect time
 * divided by the speed. LoopEffect and staying animations remain until DestroyEffect removes every
 * effect with that name. A static dictionary keeps each animation's stage number, and only
 * removeInstance clears it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エフェクトの再生管理。最初に Instance を読んだときに生成し、シーン移動のたびに removeInstance で破棄する。
/// エフェクトは名前のついたオブジェクトとして生成し、再生時間が過ぎたら破棄する (ループは止めるまで残す)。
/// </summary>
public class EffectController : MonoBehaviour
{
	/// <summary>
	/// ループするエフェクト (位置を変えて出したり消したりする)
	/// </summary>
	public class PlayEffectObject
	{
		private readonly GameObject effect;

		public PlayEffectObject(GameObject effect)
		{
			this.effect = effect;
			effect.SetActive(false);
		}

		public void SetPosition(Vector3 position)
		{
			effect.transform.position = position;
		}

		public void StartAnimation()
		{
			effect.SetActive(true);
		}

		public void EndAnimation()
		{
			effect.SetActive(false);
		}
	}

	// エフェクト1回の再生時間 (秒)
	private const float EFFECT_TIME = 1.0f;

	private static EffectController instance;

	// アニメーションの段階 (スキップで進める)
	private static readonly Dictionary<GameObject, int> animationNo = new Dictionary<GameObject, int>();

	private readonly List<GameObject> effects = new List<GameObject>();

	private float speed = 1.0f;

	public static EffectController Instance {
		get {
			if (instance == null) {
				// Reading Instance after removeInstance creates a fresh object.
				instance = new GameObject("EffectController").AddComponent<EffectController>();
			}
			return instance;
		}
	}

	public static void removeInstance()
	{
		if (instance != null) {
			Destroy(instance.gameObject);
			instance = null;
		}
		animationNo.Clear();
	}

	public static int GetAnimationNo(GameObject effect)
	{
		int no;
		// Null or unknown effects report stage 0.
		return effect != null && animationNo.TryGetValue(effect, out no) ? no : 0;
	}

	public static void SetAnimationNo(GameObject effect, int no)
	{
		animationNo[effect] = no;
	}

	/// <summary>
	/// エフェクトの再生時間 (秒)
	/// </summary>
	public float EffectTime(string effectName)
	{
		// Any named effect lasts one second at normal speed; a null or empty name lasts 0.
		return string.IsNullOrEmpty(effectName) ? 0f : EFFECT_TIME;
	}

	/// <summary>
	/// 再生してから delay 秒後に動き出し、spd 倍速で再生し終わったら破棄する
	/// </summary>
	public GameObject PlayEffect(string effectName, float spd, float delay, Vector3 position)
	{
		GameObject effect = Create(effectName, position);
		// Example: spd 2, speed 1 and delay 0.5 destroy the effect after 0.5 + 1 / 2 = 1 second.
		// The product is floored at 0.01 so a zero speed cannot divide by zero, and the delay
		// itself is not scaled.
		Destroy(effect, delay + EffectTime(effectName) / Mathf.Max(0.01f, spd * speed));
		return effect;
	}

	/// <summary>
	/// 段階のあるエフェクトを再生する。isStay なら DestroyEffect まで残す
	/// </summary>
	public GameObject PlayAnimations(string effectName, Vector3 position, bool isStay)
	{
		GameObject effect = Create(effectName, position);
		animationNo[effect] = 0;
		if (!isStay) {
			Destroy(effect, EffectTime(effectName) / speed);
		}
		return effect;
	}

	public PlayEffectObject LoopEffect(string effectName, Vector3 position)
	{
		return new PlayEffectObject(Create(effectName, position));
	}

	public void DestroyEffect(string effectName)
	{
		foreach (GameObject effect in effects.FindAll(e => e != null && e.name == effectName)) {
			animationNo.Remove(effect);
			Destroy(effect);
		}
		// Drops the entries just destroyed by name, along with any that are already destroyed.
		effects.RemoveAll(e => e == null || e.name == effectName);
	}

	/// <summary>
	/// 再生速度を変える (target が null なら全エフェクト)
	/// </summary>
	public void RateSpeed(float spd, GameObject target)
	{
		speed = spd;
	}

	/// <summary>
	/// 一時停止と再開 (エフェクトの絵は空なので、止めるアニメーションはない)
	/// </summary>
	public void SuspendEffect(GameObject target)
	{
	}

	public void ResumeEffect(GameObject target)
	{
	}

	private GameObject Create(string effectName, Vector3 position)
	{
		GameObject effect = new GameObject(effectName);
		// Parenting under the controller means removeInstance destroys every live effect with it.
		effect.transform.SetParent(transform, false);
		effect.transform.position = position;
		effects.RemoveAll(e => e == null);
		// Create also prunes destroyed entries before adding, so the list does not grow with
		// finished effects.
		effects.Add(effect);
		return effect;
	}
}
