/*
 * Keeps one current state, a table that maps each state to optional start and update callbacks,
 * and the time the current state began. Setting CurrentState or calling ChangeState records the
 * state and the time, then runs that state's start callback. UpdateStateMachine, called each frame
 * by the owner, runs the current state's update callback.
 */
using System.Collections.Generic;		// Dictionary<T, V>
using System;							// Action
using UnityEngine;						// Debug

public class StateMachine <T> where T : struct, IConvertible
{
	// 状態
	private T m_currentState;
	public T CurrentState
	{
		get { return m_currentState; }
		set { ChangeState(value); }		// 状態変更時の処理を加えたいので、setにChangeStateを入れる
	}

	private float m_stateHeadTime;		// 状態開始時刻
	public float StateTime
	{
		get { return Time.time - m_stateHeadTime; }
	}

	// ステートテーブル
	private Dictionary<T, StateActions> m_stateMachine = new Dictionary<T, StateActions>();

	/// <summary>
	/// This stays false until the first ChangeState. That lets the default value still be entered
	/// as a real change, and it keeps update callbacks off until a state is entered.
	/// </summary>
	private bool m_isChanged;

	// コンストラクタ
	public StateMachine() {}

	// 状態追加
	public void AddState(T state, Action start = null, Action update = null)
	{
		// Add throws if the state already has callbacks, while AssignState replaces them.
		m_stateMachine.Add(state, new StateActions(start, update));
	}

	// 状態追加(すでにある場合は上書き)
	public void AssignState(T state, Action start = null, Action update = null)
	{
		m_stateMachine[state] = new StateActions(start, update);
	}

	// 状態削除
	public void RemoveState(T state)
	{
		m_stateMachine.Remove(state);
	}

	// 状態変更
	public void ChangeState(T next)
	{
		// Entering the current state again is ignored, so its start callback does not run twice
		// and StateTime is not reset.
		if(m_isChanged && m_currentState.Equals(next)) {
			return;
		}

		m_isChanged = true;
		m_currentState = next;
		m_stateHeadTime = Time.time;

		Debug.Log(typeof(T).ToString() + " : ChangeState : " + CurrentState.ToString());

		if(m_stateMachine.ContainsKey(m_currentState)) {
			m_stateMachine[m_currentState].start?.Invoke();
		}
	}

	// 状態更新
	public void UpdateStateMachine()
	{
		if(m_isChanged && m_stateMachine.ContainsKey(m_currentState)) {
			m_stateMachine[m_currentState].update?.Invoke();
		}
	}

	public void ClearStateMachine()
	{
		m_stateMachine.Clear();
		m_currentState = default(T);
		m_stateHeadTime = 0;
		m_isChanged = false;
	}

	private struct StateActions
	{
		public Action start;
		public Action update;

		public StateActions(Action start = null, Action update = null)
		{
			this.start = start;
			this.update = update;
		}
	}
}
