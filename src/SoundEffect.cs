/*
 * A throwaway object hands the clip to SoundSingleton.Play after delay seconds, then destroys
 * itself.
 */
using UnityEngine;

//	delay 秒後に効果音を鳴らす
public class SoundEffect : MonoBehaviour
{
	private AudioClip clip;

	public static void Raise(AudioClip clip, float delay)
	{
		var it = new GameObject("SoundEffect").AddComponent<SoundEffect>();
		it.clip = clip;
		it.Invoke("Play", delay);
	}

	void Play()
	{
		SoundSingleton.Play(clip);
		Destroy(gameObject);
	}
}
