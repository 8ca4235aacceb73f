// Stand-in for the Unity engine: coroutine yield instructions and Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object waitFor;
		internal int yieldFrame;
		internal float resumeAt;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Only 0 or 1 here, unlike Unity, which reports fractional progress while loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Time
	{
		/// <summary>The fixed step of one frame of the host's loop.</summary>
		public const float Step = 1f / 60f;
		public static float deltaTime { get; internal set; } = Step;
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get { return time; } }
		public static float unscaledTime { get { return time; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}
}
