// Stand-in for the GoKit tween library: the fluent tween config, the tweened properties (set by reflection), the eases and GoSpline.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut,
	QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	BackIn, BackOut, BackInOut,
	ElasticIn, ElasticOut, ElasticInOut,
	BounceIn, BounceOut, BounceInOut,
}

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	public int id;
	public float delay;
	public int iterations = 1;
	public float timeScale = 1f;
	public GoLoopType loopType = Go.defaultLoopType;
	public GoEaseType easeType = Go.defaultEaseType;
	public Action<AbstractGoTween> onCompleteHandler;

	GoTweenConfig Add(GoTweenProperty p) { properties.Add(p); return this; }

	static Vector3 Sum(Vector3 a, Vector3 b) { return a + b; }
	static Vector2 Sum(Vector2 a, Vector2 b) { return a + b; }

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return Add(new ValueProperty<Vector3>("position", endValue, isRelative, Vector3.LerpUnclamped, Sum));
	}
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return Add(new ValueProperty<Vector3>("localPosition", endValue, isRelative, Vector3.LerpUnclamped, Sum));
	}
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return Add(new ValueProperty<Vector3>("localScale", endValue, isRelative, Vector3.LerpUnclamped, Sum));
	}
	public GoTweenConfig scale(float endValue, bool isRelative = false) { return scale(new Vector3(endValue, endValue, endValue), isRelative); }

	/// <summary>Relative rotations are applied after the start rotation.</summary>
	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
	{
		return Add(new ValueProperty<Quaternion>("rotation", endValue, isRelative, Quaternion.SlerpUnclamped, (a, b) => a * b));
	}
	/// <summary>
	/// Euler ends are turned into a quaternion and slerped here, so an end of (0, 360, 0) equals
	/// the start and nothing turns, and a relative end composes rotations; GoKit's own Vector3
	/// overload tweens the Euler angles themselves, so full spins play and relative ends add
	/// angles.
	/// </summary>
	public GoTweenConfig rotation(Vector3 endEulers, bool isRelative = false) { return rotation(Quaternion.Euler(endEulers), isRelative); }
	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
	{
		return Add(new ValueProperty<Quaternion>("localRotation", endValue, isRelative, Quaternion.SlerpUnclamped, (a, b) => a * b));
	}
	/// <summary>
	/// The local Euler overload works the same way: GoKit tweens localEulerAngles, but this stub
	/// slerps toward Quaternion.Euler(endEulers), so an end that is the same rotation as the start
	/// gives no turn.
	/// </summary>
	public GoTweenConfig localRotation(Vector3 endEulers, bool isRelative = false) { return localRotation(Quaternion.Euler(endEulers), isRelative); }

	public GoTweenConfig anchoredPosition(Vector2 endValue, bool isRelative = false)
	{
		return Add(new ValueProperty<Vector2>("anchoredPosition", endValue, isRelative, Vector2.LerpUnclamped, Sum));
	}
	public GoTweenConfig sizeDelta(Vector2 endValue, bool isRelative = false)
	{
		return Add(new ValueProperty<Vector2>("sizeDelta", endValue, isRelative, Vector2.LerpUnclamped, Sum));
	}

	/// <summary>A Color property of the target, e.g. Graphic.color.</summary>
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		return Add(new ValueProperty<Color>(propertyName, endValue, isRelative, Color.LerpUnclamped, (a, b) => a + b));
	}

	/// <summary>A float property of the target, e.g. CanvasGroup.alpha or Image.fillAmount.</summary>
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return Add(new ValueProperty<float>(propertyName, endValue, isRelative, (a, b, t) => a + (b - a) * t, (a, b) => a + b));
	}

	/// <summary>A float of a Material (the target), through GetFloat/SetFloat. The third argument is not "relative":
	/// the callers pass true and mean an absolute end value (they fade "_White" from 1 to 0 and move "_Energy" to a
	/// fraction), so it is ignored.</summary>
	public GoTweenConfig materialFloat(float endValue, string propertyName, bool flag = false)
	{
		return Add(new MaterialFloatProperty(propertyName, endValue));
	}

	/// <summary>Moves Transform.position along the spline; relative paths are offsets from the start position.</summary>
	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false)
	{
		return Add(new PathProperty(path, isRelative));
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig setIterations(int iterations) { this.iterations = iterations; return this; }
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType) { this.iterations = iterations; this.loopType = loopType; return this; }
	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; return this; }
}

/// <summary>One tweened value: Begin reads the start from the target, Apply sets the value for an eased progress.</summary>
internal abstract class GoTweenProperty
{
	public string Name { get; protected set; }
	public abstract void Begin(object target);
	public abstract void Apply(object target, float t);
	public GoTweenProperty Copy() { return (GoTweenProperty)MemberwiseClone(); }
}

/// <summary>A property or field of the target's runtime type, found by name.</summary>
internal sealed class ValueProperty<T> : GoTweenProperty
{
	readonly T end;
	readonly bool relative;
	readonly Func<T, T, float, T> lerp;
	readonly Func<T, T, T> add;
	PropertyInfo property;
	FieldInfo field;
	T from, to;

	public ValueProperty(string name, T end, bool relative, Func<T, T, float, T> lerp, Func<T, T, T> add)
	{
		Name = name; this.end = end; this.relative = relative; this.lerp = lerp; this.add = add;
	}

	public override void Begin(object target)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
		property = null; field = null;
		for (var t = target.GetType(); t != null && property == null && field == null; t = t.BaseType)
		{
			property = t.GetProperty(Name, flags);
			if (property == null) field = t.GetField(Name, flags);
		}
		if (property != null && (property.PropertyType != typeof(T) || !property.CanRead || !property.CanWrite) || field != null && field.FieldType != typeof(T))
			throw new MissingMemberException(target.GetType().Name, Name + " as a settable " + typeof(T).Name);
		if (property == null && field == null) throw new MissingMemberException(target.GetType().Name, Name);
		from = (T)(property != null ? property.GetValue(target) : field.GetValue(target));
		to = relative ? add(from, end) : end;
	}

	public override void Apply(object target, float t)
	{
		object value = lerp(from, to, t);
		if (property != null) property.SetValue(target, value); else field.SetValue(target, value);
	}
}

internal sealed class MaterialFloatProperty : GoTweenProperty
{
	readonly float end;
	float from;
	public MaterialFloatProperty(string name, float end) { Name = name; this.end = end; }
	public override void Begin(object target) { from = ((Material)target).GetFloat(Name); }
	public override void Apply(object target, float t) { ((Material)target).SetFloat(Name, from + (end - from) * t); }
}

internal sealed class PathProperty : GoTweenProperty
{
	readonly GoSpline path;
	readonly bool relative;
	Vector3 offset;
	public PathProperty(GoSpline path, bool relative) { Name = "position"; this.path = path; this.relative = relative; }
	public override void Begin(object target) { offset = relative ? ((Transform)target).position : Vector3.zero; }
	public override void Apply(object target, float t) { ((Transform)target).position = offset + path.getPointOnPath(t); }
}

/// <summary>A smooth path through its nodes (Catmull-Rom), run at about even speed: t is a share of its length.</summary>
public class GoSpline
{
	readonly Vector3[] nodes;
	readonly float[] ends; // the share of the length reached at the end of each segment

	/// <summary>
	/// Every node count gets the same Catmull-Rom curve through all nodes, with mirrored points
	/// past both ends. GoKit's GoSpline instead draws two nodes as a straight line and three or
	/// four as a Bezier curve whose middle nodes only pull the path.
	/// </summary>
	public GoSpline(IList<Vector3> nodes)
	{
		if (nodes == null || nodes.Count == 0) throw new ArgumentException("GoSpline needs at least one node");
		this.nodes = nodes.ToArray();
		int segments = Math.Max(0, this.nodes.Length - 1);
		ends = new float[segments];
		float total = 0;
		for (int i = 0; i < segments; i++) ends[i] = total += SegmentLength(i);
		for (int i = 0; i < segments; i++) ends[i] = total > 0 ? ends[i] / total : (i + 1f) / segments;
	}

	public int nodeCount { get { return nodes.Length; } }

	float SegmentLength(int i)
	{
		const int steps = 16;
		float len = 0;
		var prev = Segment(i, 0);
		for (int s = 1; s <= steps; s++) { var p = Segment(i, s / (float)steps); len += Vector3.Distance(prev, p); prev = p; }
		return len;
	}

	Vector3 Segment(int i, float t)
	{
		int last = nodes.Length - 1;
		Vector3 p1 = nodes[i], p2 = nodes[i + 1];
		Vector3 p0 = i > 0 ? nodes[i - 1] : p1 * 2f - p2;
		Vector3 p3 = i + 2 <= last ? nodes[i + 2] : p2 * 2f - p1;
		float t2 = t * t, t3 = t2 * t;
		return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
	}

	/// <summary>The point at this share of the path (values past 0..1, from overshooting eases, are clamped).</summary>
	public Vector3 getPointOnPath(float t)
	{
		if (ends.Length == 0) return nodes[0];
		t = Mathf.Clamp01(t);
		int i = 0;
		while (i < ends.Length - 1 && t > ends[i]) i++;
		float start = i == 0 ? 0 : ends[i - 1];
		float span = ends[i] - start;
		return Segment(i, span > 0 ? (t - start) / span : 1f);
	}
}

/// <summary>The ease curves: progress 0..1 in, eased progress out (Back and Elastic leave 0..1 on the way).</summary>
internal static class GoEase
{
	const float BackS = 1.70158f;

	public static float Evaluate(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.SineIn: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case GoEaseType.SineOut: return (float)Math.Sin(t * Math.PI / 2);
			case GoEaseType.SineInOut: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case GoEaseType.QuadIn: return In(t, 2);
			case GoEaseType.QuadOut: return Out(t, 2);
			case GoEaseType.QuadInOut: return InOut(t, 2);
			case GoEaseType.CubicIn: return In(t, 3);
			case GoEaseType.CubicOut: return Out(t, 3);
			case GoEaseType.CubicInOut: return InOut(t, 3);
			case GoEaseType.QuartIn: return In(t, 4);
			case GoEaseType.QuartOut: return Out(t, 4);
			case GoEaseType.QuartInOut: return InOut(t, 4);
			case GoEaseType.QuintIn: return In(t, 5);
			case GoEaseType.QuintOut: return Out(t, 5);
			case GoEaseType.QuintInOut: return InOut(t, 5);
			case GoEaseType.ExpoIn: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
			case GoEaseType.ExpoOut: return t >= 1 ? 1 : 1f - (float)Math.Pow(2, -10 * t);
			case GoEaseType.ExpoInOut:
				if (t <= 0 || t >= 1) return t;
				return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2;
			case GoEaseType.CircIn: return 1f - (float)Math.Sqrt(1 - t * t);
			case GoEaseType.CircOut: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case GoEaseType.CircInOut:
				return t < 0.5f ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2 : ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
			case GoEaseType.BackIn: return t * t * ((BackS + 1) * t - BackS);
			case GoEaseType.BackOut: { float u = t - 1; return 1 + u * u * ((BackS + 1) * u + BackS); }
			case GoEaseType.BackInOut:
				{
					const float s = BackS * 1.525f;
					float u = 2 * t;
					if (u < 1) return 0.5f * u * u * ((s + 1) * u - s);
					u -= 2;
					return 0.5f * (u * u * ((s + 1) * u + s) + 2);
				}
			case GoEaseType.ElasticIn: return 1f - ElasticOut(1f - t);
			case GoEaseType.ElasticOut: return ElasticOut(t);
			case GoEaseType.ElasticInOut: return t < 0.5f ? (1f - ElasticOut(1f - 2 * t)) / 2 : (1f + ElasticOut(2 * t - 1)) / 2;
			case GoEaseType.BounceIn: return 1f - BounceOut(1f - t);
			case GoEaseType.BounceOut: return BounceOut(t);
			case GoEaseType.BounceInOut: return t < 0.5f ? (1f - BounceOut(1f - 2 * t)) / 2 : (1f + BounceOut(2 * t - 1)) / 2;
			default: return t;
		}
	}

	static float In(float t, int p) { return (float)Math.Pow(t, p); }
	static float Out(float t, int p) { return 1f - (float)Math.Pow(1 - t, p); }
	static float InOut(float t, int p) { return t < 0.5f ? (float)Math.Pow(2, p - 1) * (float)Math.Pow(t, p) : 1f - (float)Math.Pow(2 - 2 * t, p) / 2; }

	static float ElasticOut(float t)
	{
		if (t <= 0 || t >= 1) return t;
		return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * (2 * Math.PI / 3))) + 1f;
	}

	static float BounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1 / d) return n * t * t;
		if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
