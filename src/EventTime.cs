/*
 * Returns Unity's frame delta unchanged, so it scales with Time.timeScale.
 */
using UnityEngine;

//	出来事の演出に使うフレームの時間
public static class EventTime
{
	public static float deltaTime
	{
		get { return Time.deltaTime; }
	}
}
