// Stand-in for UniRx (Reactive Extensions for Unity): Unit, Where, Subscribe and the Update trigger that BattleMain uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	/// <summary>The value of an event that carries no data.</summary>
	public struct Unit : IEquatable<Unit>
	{
		public static readonly Unit Default = new Unit();
		public bool Equals(Unit other) { return true; }
		public override bool Equals(object obj) { return obj is Unit; }
		public override int GetHashCode() { return 0; }
		public override string ToString() { return "()"; }
	}

	public static class Observable
	{
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return new AnonymousObservable<T>(observer => source.Subscribe(new AnonymousObserver<T>(
				x => { if (predicate(x)) observer.OnNext(x); }, observer.OnError, observer.OnCompleted)));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, e => throw e, () => { }));
		}
	}

	internal sealed class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;
		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
		public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
	}

	internal sealed class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;
		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted) { this.onNext = onNext; this.onError = onError; this.onCompleted = onCompleted; }
		public void OnNext(T value) { onNext(value); }
		public void OnError(Exception error) { onError(error); }
		public void OnCompleted() { onCompleted(); }
	}

	internal sealed class Disposer : IDisposable
	{
		Action action;
		public Disposer(Action action) { this.action = action; }
		public void Dispose() { var a = action; action = null; a?.Invoke(); }
	}
}

namespace UniRx.Triggers
{
	public static class ObservableTriggerExtensions
	{
		/// <summary>Emits on each Update of the component's GameObject, through a hidden trigger behaviour added to it.</summary>
		public static IObservable<Unit> UpdateAsObservable(this Component component)
		{
			if (component == null) throw new ArgumentNullException(nameof(component));
			var trigger = component.GetComponent<ObservableUpdateTrigger>();
			if (trigger == null)
			{
				trigger = component.gameObject.AddComponent<ObservableUpdateTrigger>();
				trigger.hideFlags = HideFlags.HideInHierarchy;
			}
			return trigger.UpdateAsObservable();
		}
	}

	public class ObservableUpdateTrigger : MonoBehaviour
	{
		readonly List<IObserver<Unit>> observers = new List<IObserver<Unit>>();

		public IObservable<Unit> UpdateAsObservable()
		{
			return new AnonymousObservable<Unit>(o => { observers.Add(o); return new Disposer(() => observers.Remove(o)); });
		}

		void Update()
		{
			foreach (var o in observers.ToArray())
			{
				// A throwing observer is logged here and the rest still get the frame, whereas in
				// UniRx the exception is not caught by the trigger, so it leaves Update and later
				// observers miss that frame.
				try { o.OnNext(Unit.Default); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		void OnDestroy()
		{
			foreach (var o in observers.ToArray()) o.OnCompleted();
			observers.Clear();
		}
	}
}
