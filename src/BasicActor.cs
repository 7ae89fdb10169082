/*
 * Runs at most one of several registered action components at a time, choosing in each LateUpdate
 * the first one in registration order whose Condition asks to run. Add creates each action
 * disabled and finds its Condition field or parameterless method by reflection. Begin enables an
 * action and calls its OnActivate; End disables it and calls OnDeactivate. An action ends itself
 * by setting enabled to false, and if the next entry was added as a pro action, that entry starts
 * at once. Requests last one frame, because every flag is cleared at the end of LateUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

//	行動を登録順の優先度で選んで動かす
//	各行動の Condition（フィールドかメソッド）が Once/Occupy/Idle/RequestOnce/RequestOccupy を決める
//	行動は enabled = false で終わり、すぐ後に AddProAction で登録された行動が続く
public class BasicActor : MonoBehaviour
{
	private class Entry
	{
		public string name;
		public MonoBehaviour action;
		public bool pro;
		public bool requested;
		public Decision kind;
		public FieldInfo field;
		public MethodInfo method;

		public Decision Decide()
		{
			// A Condition field is preferred over a method. With neither, the action reports Idle
			// and is never picked by the priority scan unless it is already running.
			if (field != null) return (Decision)field.GetValue(action);
			if (method != null) return (Decision)method.Invoke(action, null);
			return Decision.Idle;
		}

		//	今このフレーム動きたいか
		public bool Wants()
		{
			Decision d = Decide();
			return d == Decision.Once || d == Decision.Occupy
				|| (requested && (d == Decision.RequestOnce || d == Decision.RequestOccupy));
		}

		public void Call(string message)
		{
			// Looks up a parameterless instance method by name, public or not, so an action
			// without OnActivate or OnDeactivate is simply skipped.
			MethodInfo m = action.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) m.Invoke(action, null);
		}
	}

	private List<Entry> entries = new List<Entry>();
	private Entry running = null;

	//	動いている行動の名前（なければ null）
	public string current
	{
		get { return running != null ? running.name : null; }
	}

	public static BasicActor Attach(GameObject obj)
	{
		var it = obj.GetComponent<BasicActor>();
		return it != null ? it : obj.AddComponent<BasicActor>();
	}

	public T AddAction<T>(string name) where T : MonoBehaviour
	{
		return Add<T>(name, false);
	}

	//	直前に登録した行動が終わると始まる
	public T AddProAction<T>(string name) where T : MonoBehaviour
	{
		return Add<T>(name, true);
	}

	private T Add<T>(string name, bool pro) where T : MonoBehaviour
	{
		T action = gameObject.AddComponent<T>();
		// Actions start disabled so that only the actor enables them; a disabled running action is
		// how LateUpdate knows it has finished.
		action.enabled = false;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		// A field named Condition counts only if its type is Decision; otherwise the method of
		// that name is used.
		FieldInfo field = typeof(T).GetField("Condition", flags);
		entries.Add(new Entry
		{
			name = name, action = action, pro = pro,
			field = field != null && field.FieldType == typeof(Decision) ? field : null,
			method = typeof(T).GetMethod("Condition", flags, null, Type.EmptyTypes, null),
		});
		return action;
	}

	public T GetAction<T>() where T : MonoBehaviour
	{
		foreach (Entry e in entries) if (e.action is T) return (T)e.action;
		return null;
	}

	public T GetAction<T>(string name) where T : MonoBehaviour
	{
		foreach (Entry e in entries) if (e.name == name && e.action is T) return (T)e.action;
		return null;
	}

	//	このフレームに RequestOnce/RequestOccupy の行動を求める
	public void Request(string name)
	{
		foreach (Entry e in entries) if (e.name == name) e.requested = true;
	}

	void LateUpdate()
	{
		//	自分で終わった行動の次に Pro 行動を続ける
		if (running != null && !running.action.enabled)
		{
			// The index is taken before End clears running. Only the entry directly after the
			// finished one can follow, and it is started even if its Condition says Idle.
			int i = entries.IndexOf(running);
			End();
			if (i + 1 < entries.Count && entries[i + 1].pro)
			{
				entries[i + 1].requested = true;
				Begin(entries[i + 1]);
			}
		}

		//	優先順に選ぶ（動いている行動は、それより前の行動にだけ割り込まれる）
		Entry next = null;
		foreach (Entry e in entries)
		{
			// The running entry stays unless it began as Once or RequestOnce and no longer wants
			// to run; a pro entry starts only through the follow-on above. The scan stops at the
			// first match, so only an earlier entry can displace the running one. Example: with A
			// before a running B that began as Occupy, B is kept until A wants to run.
			bool once = e.kind == Decision.Once || e.kind == Decision.RequestOnce;
			if (e == running ? !once || e.Wants() : !e.pro && e.Wants())
			{
				next = e;
				break;
			}
		}
		if (next != running)
		{
			if (running != null) End();
			if (next != null) Begin(next);
		}

		// Request must be called before this LateUpdate in every frame the request should count.
		foreach (Entry e in entries) e.requested = false;
	}

	private void Begin(Entry e)
	{
		running = e;
		// The Decision at start is stored in kind, which later decides whether the entry may keep
		// running after its Condition stops asking.
		e.kind = e.Decide();
		e.action.enabled = true;
		e.Call("OnActivate");
	}

	private void End()
	{
		Entry e = running;
		running = null;
		e.action.enabled = false;
		e.Call("OnDeactivate");
	}
}
