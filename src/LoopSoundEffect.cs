/*
 * Makes a throwaway object whose looping AudioSource starts after delay seconds; the object and
 * its sound are destroyed delay plus period seconds after Raise.
 */
using UnityEngine;

//	delay 秒後から period 秒のあいだ効果音を繰り返し鳴らす
public class LoopSoundEffect : MonoBehaviour
{
	private AudioSource source;

	public static void Raise(AudioClip clip, float period, float delay)
	{
		var it = new GameObject("LoopSoundEffect").AddComponent<LoopSoundEffect>();
		it.source = it.gameObject.AddComponent<AudioSource>();
		it.source.clip = clip;
		it.source.loop = true;
		it.Invoke("Play", delay);
		Destroy(it.gameObject, delay + period);
	}

	void Play()
	{
		source.Play();
	}
}
