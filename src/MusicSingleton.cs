/*
 * Plays one looping background track on the shared system object, which is set up on first access
 * to clip, and restarts playback only when a different clip is assigned.
 */
using UnityEngine;

public class MusicSingleton : MonoBehaviour
{
	private static AudioSource audioSource;
	private static MusicSingleton singleton;
	
	/// <summary>
	/// NaN means no target, and Update leaves the volume unchanged.
	/// </summary>
	private static float mTargetVolume = float.NaN;
	
	void Update()
	{
		if (audioSource != null)
		{
			float currentVolume = audioSource.volume;

			if (!float.IsNaN(mTargetVolume) && Mathf.Abs(currentVolume - mTargetVolume) > 0.01f)
			{
				audioSource.volume = Mathf.Clamp01(currentVolume + (currentVolume - mTargetVolume) * 0.5f);
			}
		}
	}

	private static void Initialize()
	{
		if (audioSource == null)
		{
			audioSource = SystemSingleton.systemObject.AddComponent<AudioSource>();
			audioSource.loop = true;
			audioSource.clip = null;
			audioSource.volume = 0.7f;
			singleton = SystemSingleton.systemObject.AddComponent<MusicSingleton>();
		}
	}

	public static AudioClip clip
	{
		get
		{
			Initialize();
			
			return audioSource.clip;
		}
		
		set
		{
			Initialize();
			
			// Clips are compared by instance ID, so assigning the clip already playing does not
			// restart it. A null on either side always restarts.
			if (audioSource.clip == null || value == null || audioSource.clip.GetInstanceID() != value.GetInstanceID())
			{
				audioSource.Stop();
				audioSource.clip = value;
				audioSource.Play();
			}
		}
	}
}
