// Stand-in for the Unity engine (UnityEngine.ParticleSystem): keeps whether it plays; simulates and draws no particles; not Unity's code.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool mPlaying;

		public bool isPlaying { get { return mPlaying; } }

		public void Play() { mPlaying = true; }
		public void Stop() { mPlaying = false; }
		/// <summary>
		/// Empty, unlike Unity's, which removes the particles.
		/// </summary>
		public void Clear() { }
	}
}
