/*
 * A state machine where each named state is one handler: it gets Activate with time 0, Update each
 * frame with seconds spent in the state, and Deactivate with the final time. Switch always leaves
 * the current state, even to re-enter it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//	状態を名前で切り替える（入る時に Activate、毎フレーム Update、出る時に Deactivate）
public class Switcher : MonoBehaviour
{
	private Dictionary<string, Action<SwitcherEvent, float>> states = new Dictionary<string, Action<SwitcherEvent, float>>();
	private string current = null;
	private float timer = 0;

	public static Switcher Attach(GameObject obj)
	{
		var it = obj.GetComponent<Switcher>();
		return it != null ? it : obj.AddComponent<Switcher>();
	}

	public void Add(string name, Action<SwitcherEvent, float> handler)
	{
		states[name] = handler;
	}

	//	null で状態を抜けるだけ
	public void Switch(string name)
	{
		if (current != null)
		{
			var handler = states[current];
			// Cleared first so that a Switch called from the Deactivate handler does not
			// deactivate this state twice.
			current = null;
			handler(SwitcherEvent.Deactivate, timer);
		}
		current = name;
		timer = 0;
		if (name != null)
		{
			states[name](SwitcherEvent.Activate, 0);
		}
	}

	void Update()
	{
		if (current == null) return;
		timer += Time.deltaTime;
		states[current](SwitcherEvent.Update, timer);
	}
}
