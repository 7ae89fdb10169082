/*
 * Raise builds an object that sets SystemSingleton.waiting and adds a Fader that fades to black.
 * After period plus wait, it loads a scene by index or by name, or quits. OnDestroy clears
 * waiting; this runs when the loaded scene replaces this object.
 */
using UnityEngine;
using System.Collections;

//	画面を period 秒で暗くし、wait 秒待ってからシーンを移る（空のシーン名なら終了）
public class FadeEndEffect : MonoBehaviour
{
	private string level = null;
	/// <summary>
	/// -1 means no index; a non-negative index takes priority over level.
	/// </summary>
	private int levelIndex = -1;
	private float period, wait;

	public static void Raise(string level, float period, float wait)
	{
		Create(period, wait).level = level;
	}

	public static void Raise(int level, float period, float wait)
	{
		Create(period, wait).levelIndex = level;
	}

	private static FadeEndEffect Create(float period, float wait)
	{
		var it = new GameObject("FadeEndEffect").AddComponent<FadeEndEffect>();
		it.period = period;
		it.wait = wait;
		SystemSingleton.waiting = true;
		return it;
	}

	IEnumerator Start()
	{
		var fader = gameObject.AddComponent<Fader>();
		fader.color = Color.black;
		fader.period = period;
		fader.FadeOut();
		yield return new WaitForSeconds(period + wait);
		if (levelIndex >= 0) Application.LoadLevel(levelIndex);
		else if (string.IsNullOrEmpty(level)) Application.Quit();
		else Application.LoadLevel(level);
	}

	void OnDestroy()
	{
		SystemSingleton.waiting = false;
	}
}
