/*
 * Keeps a static list of every enabled emitter, added in OnEnable and removed in OnDisable;
 * AllyListener scans that list and reads the nearest emitter's state.
 */
using UnityEngine;
using System.Collections.Generic;

//	仲間（プレイヤー）がいることとその状態を AllyListener に知らせる
public class AllyEmitter : MonoBehaviour
{
	internal static readonly List<AllyEmitter> emitters = new List<AllyEmitter>();

	public AllyState state = AllyState.Free;

	public static AllyEmitter Attach(GameObject obj)
	{
		var it = obj.GetComponent<AllyEmitter>();
		return it != null ? it : obj.AddComponent<AllyEmitter>();
	}

	void OnEnable()
	{
		emitters.Add(this);
	}

	void OnDisable()
	{
		emitters.Remove(this);
	}
}
