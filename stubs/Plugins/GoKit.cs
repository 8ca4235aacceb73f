// Stand-in for the GoKit tween library: Go (the tween list and its ticker), tweens, chains and flows, run on the engine's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GoTweenState { Running, Paused, Complete, Destroyed }

/// <summary>How an iteration after the first one runs: again from the start, or back and forth.</summary>
public enum GoLoopType { RestartFromBeginning, PingPong }

public static class Go
{
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	static GoKitTicker ticker;

	public static GoEaseType defaultEaseType = GoEaseType.Linear;
	public static GoLoopType defaultLoopType = GoLoopType.RestartFromBeginning;

	/// <summary>Makes a tween of the target's properties and starts it.</summary>
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	/// <summary>Hands a tween to Go and plays it. A tween inside a chain or flow is run by that collection instead.</summary>
	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null || tween.parent != null || tween.state == GoTweenState.Destroyed) return;
		Register(tween);
		tween.play();
	}

	public static bool removeTween(AbstractGoTween tween) { return tweens.Remove(tween); }

	public static List<GoTween> tweensWithTarget(object target) { return tweensWithTarget(target, false); }

	/// <summary>The live tweens of the target; with traverseCollections also those inside chains and flows. Never null.</summary>
	public static List<GoTween> tweensWithTarget(object target, bool traverseCollections)
	{
		var found = new List<GoTween>();
		foreach (var t in tweens) Collect(t, target, traverseCollections, found);
		return found;
	}

	static void Collect(AbstractGoTween t, object target, bool traverse, List<GoTween> found)
	{
		if (!t.IsLive) return;
		if (t is GoTween g) { if (ReferenceEquals(g.target, target)) found.Add(g); }
		else if (traverse && t is AbstractGoTweenCollection c)
			foreach (var child in c.Children) Collect(child, target, traverse, found);
	}

	/// <summary>The live top-level tweens, chains and flows with this id (0 unless set).</summary>
	public static List<AbstractGoTween> tweensWithId(int id)
	{
		return tweens.Where(t => t.IsLive && t.id == id).ToList();
	}

	internal static void Register(AbstractGoTween tween)
	{
		if (ticker == null)
		{
			// A hidden object whose Update ticks the tweens; made again after the scene was reset.
			var go = new GameObject("GoKit");
			go.hideFlags = HideFlags.HideInHierarchy;
			UnityEngine.Object.DontDestroyOnLoad(go);
			ticker = go.AddComponent<GoKitTicker>();
		}
		if (!tweens.Contains(tween)) tweens.Add(tween);
	}

	/// <summary>Advances every running tween by dt times its own timeScale, then drops the finished ones.</summary>
	internal static void Tick(float dt)
	{
		foreach (var t in tweens.ToArray())
			if (t.state == GoTweenState.Running) t.Advance(dt * t.timeScale);
		tweens.RemoveAll(t => t.state == GoTweenState.Destroyed || t.state == GoTweenState.Complete && t.autoRemoveOnComplete);
	}
}

/// <summary>The behaviour on the hidden "GoKit" object that drives Go each frame.</summary>
internal sealed class GoKitTicker : MonoBehaviour
{
	void Update() { Go.Tick(Time.deltaTime); }
}

public abstract class AbstractGoTween
{
	public int id;
	public float timeScale = 1f;
	public bool autoRemoveOnComplete = true;
	public GoTweenState state { get; protected set; } = GoTweenState.Paused;
	/// <summary>The length of one iteration.</summary>
	public float duration { get; protected set; }
	public float delay { get; protected set; }
	/// <summary>-1 repeats for ever.</summary>
	public int iterations { get; protected set; } = 1;
	public GoLoopType loopType { get; protected set; }
	/// <summary>The time run so far, delay included.</summary>
	public float totalElapsedTime { get; protected set; }
	/// <summary>Delay plus all iterations; infinite for endless tweens.</summary>
	public float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : delay + duration * iterations; } }

	internal AbstractGoTweenCollection parent;
	protected Action<AbstractGoTween> onCompleteHandler;

	internal bool IsLive { get { return state == GoTweenState.Running || state == GoTweenState.Paused; } }

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; }

	/// <summary>Starts or resumes; a tween that nobody runs yet is handed to Go.</summary>
	public void play()
	{
		if (!IsLive) return;
		state = GoTweenState.Running;
		if (parent == null) Go.Register(this);
	}

	public void pause() { if (state == GoTweenState.Running) state = GoTweenState.Paused; }

	/// <summary>Jumps to the end values and runs the completion handler.</summary>
	public void complete()
	{
		if (!IsLive) return;
		Finish();
	}

	/// <summary>Stops where it is and leaves Go (or its chain/flow) without running the completion handler.</summary>
	public void destroy()
	{
		if (state == GoTweenState.Destroyed) return;
		state = GoTweenState.Destroyed;
		if (parent == null) Go.removeTween(this);
	}

	internal void Advance(float dt) { SetTime(totalElapsedTime + dt); }

	/// <summary>Puts the tween at this time from its start (delay included); finishes it when the time is past its end.</summary>
	internal abstract void SetTime(float time);

	/// <summary>Sets the end state without running handlers.</summary>
	protected abstract void JumpToEnd();

	internal void Finish()
	{
		JumpToEnd();
		state = GoTweenState.Complete;
		if (onCompleteHandler == null) return;
		try { onCompleteHandler(this); }
		catch (Exception e) { Debug.LogException(e); }
	}
}

public class GoTween : AbstractGoTween
{
	public object target { get; private set; }
	public GoEaseType easeType;
	readonly List<GoTweenProperty> properties;
	bool begun;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		config = config ?? new GoTweenConfig();
		this.target = target;
		this.duration = duration;
		id = config.id;
		delay = config.delay;
		iterations = config.iterations == 0 ? 1 : config.iterations;
		loopType = config.loopType;
		easeType = config.easeType;
		timeScale = config.timeScale;
		onCompleteHandler = onComplete ?? config.onCompleteHandler;
		properties = config.properties.Select(p => p.Copy()).ToList();
	}

	bool TargetGone { get { return target == null || target is UnityEngine.Object o && o == null; } }

	/// <summary>Reads the start values, when the tween first runs after its delay.</summary>
	void Begin()
	{
		begun = true;
		foreach (var p in properties.ToArray())
		{
			try { p.Begin(target); }
			catch (Exception e)
			{
				Debug.LogError("GoTween: can't tween " + p.Name + " of " + target + ": " + e.Message);
				properties.Remove(p);
			}
		}
	}

	void Apply(int iteration, float progress)
	{
		if (loopType == GoLoopType.PingPong && iteration % 2 == 1) progress = 1f - progress;
		float eased = GoEase.Evaluate(easeType, progress);
		foreach (var p in properties) p.Apply(target, eased);
	}

	internal override void SetTime(float time)
	{
		if (TargetGone) { destroy(); return; }
		totalElapsedTime = time;
		float t = time - delay;
		if (t < 0f) return;
		if (!begun) Begin();
		if (iterations > 0 && t >= duration * iterations) { Finish(); return; }
		if (duration <= 0f) { Apply(0, 1f); return; }
		int i = (int)(t / duration);
		Apply(i, (t - i * duration) / duration);
	}

	protected override void JumpToEnd()
	{
		if (TargetGone) return;
		if (!begun) Begin();
		Apply(iterations > 0 ? iterations - 1 : 0, 1f);
		totalElapsedTime = totalDuration;
	}
}

/// <summary>A chain or flow: tweens placed on one timeline, which this collection runs.</summary>
public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	struct Item { public float start; public AbstractGoTween tween; }
	readonly List<Item> items = new List<Item>();

	internal IEnumerable<AbstractGoTween> Children { get { return items.Select(i => i.tween); } }

	protected void Place(float start, AbstractGoTween tween)
	{
		if (tween == null || tween == this) return;
		// The tween leaves Go's list (Go.to added it) and is run from here.
		Go.removeTween(tween);
		if (tween.parent != null && tween.parent != this) tween.parent.items.RemoveAll(i => i.tween == tween);
		tween.parent = this;
		if (tween.state == GoTweenState.Paused) tween.play();
		items.Add(new Item { start = start, tween = tween });
		duration = Math.Max(duration, start + tween.totalDuration);
	}

	protected void Extend(float end) { duration = Math.Max(duration, end); }

	internal override void SetTime(float time)
	{
		totalElapsedTime = time;
		foreach (var item in items.ToArray())
		{
			var c = item.tween;
			if (c.state != GoTweenState.Running || time < item.start) continue;
			c.SetTime(time - item.start);
		}
		if (time >= duration) Finish();
	}

	protected override void JumpToEnd()
	{
		foreach (var item in items.ToArray())
			if (item.tween.IsLive) item.tween.Finish();
		totalElapsedTime = duration;
	}
}

/// <summary>Tweens one after another, with delays between them.</summary>
public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain append(AbstractGoTween tween) { Place(duration, tween); return this; }
	public GoTweenChain appendDelay(float delay) { Extend(duration + delay); return this; }
}

/// <summary>Tweens at given times of one timeline; they may overlap.</summary>
public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow insert(float startTime, AbstractGoTween tween) { Place(startTime, tween); return this; }
}

public static class GoKitTransformExtensions
{
	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
	}
}
