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
}
