/*
 * Plays sounds through two AudioSources added lazily to the shared system object, so they survive
 * scene loads: one for overlapping one-shots, one for a single loop at a time. Starting a new loop
 * replaces the clip of the loop already playing.
 */
using UnityEngine;

//	効果音を鳴らす
public static class SoundSingleton
{
	private static AudioSource audioSource = null;

	private static void Initialize()
	{
		if (audioSource == null)
		{
			audioSource = SystemSingleton.systemObject.AddComponent<AudioSource>();
		}
	}

	public static void Play(string path)
	{
		Play(Resources.Load<AudioClip>(path));
	}

	public static void Play(AudioClip clip)
	{
		Initialize();
		audioSource.PlayOneShot(clip);
	}

	//	position で鳴らす（カメラから遠いほど小さく）
	public static void Play(AudioClip clip, Vector3 position)
	{
		Initialize();
		Camera camera = Camera.main;
		float distance = camera != null ? Vector3.Distance(camera.transform.position, position) : 0;
		// At distance 10 the volume is 10 / 20 = 0.5; with no main camera it is full.
		audioSource.PlayOneShot(clip, Mathf.Clamp01(10 / (10 + distance)));
	}

	private static AudioSource loopSource = null;

	//	StopLoop まで clip を繰り返し鳴らす
	public static void StartLoop(AudioClip clip)
	{
		if (loopSource == null)
		{
			loopSource = SystemSingleton.systemObject.AddComponent<AudioSource>();
		}
		loopSource.clip = clip;
		loopSource.loop = true;
		loopSource.Play();
	}

	public static void StopLoop()
	{
		if (loopSource != null)
		{
			loopSource.Stop();
		}
	}
}
