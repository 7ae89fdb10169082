// Stand-in for the Unity engine (UnityEngine.AudioSource): keeps clip, volume, loop and whether it plays; makes no sound; not Unity's code.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		AudioClip mClip;
		float mVolume = 1f, mTime;
		bool mLoop, mPlaying;
		AudioClip mLastOneShot;
		int mOneShotCount;

		public AudioClip clip { get { return mClip; } set { mClip = value; } }
		public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp01(value); } }
		public bool loop { get { return mLoop; } set { mLoop = value; } }
		public float time { get { return mTime; } set { mTime = value; } }
		public bool isPlaying { get { return mPlaying; } }
		// Read-back members (not Unity's): the clip of the last PlayOneShot and how many there were.
		public AudioClip lastOneShotClip { get { return mLastOneShot; } }
		public int oneShotCount { get { return mOneShotCount; } }

		public void Play()
		{
			if (!isActiveAndEnabled || mClip == null) return;
			mPlaying = true;
			mTime = 0f;
		}
		public void Stop() { mPlaying = false; mTime = 0f; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (!isActiveAndEnabled || clip == null) return;
			mLastOneShot = clip;
			mOneShotCount++;
		}
	}
}
