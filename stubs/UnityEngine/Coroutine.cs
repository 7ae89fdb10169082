// Stand-in for the Unity engine (UnityEngine.Coroutine): a running coroutine that the player loop resumes; not Unity's code.
using System;
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		int resumeFrame;
		float resumeTime;
		Coroutine waitingOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal bool Ready { get { return waitingOn != null ? waitingOn.done : Time.frameCount >= resumeFrame && Time.time >= resumeTime; } }

		internal void Step()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { done = true; return; }
			object current = routine.Current;
			resumeFrame = Time.frameCount + 1;
			resumeTime = 0f;
			waitingOn = current as Coroutine;
			// Other yields, WaitForEndOfFrame too, resume next frame; Unity resumes
			// WaitForEndOfFrame at this frame's end.
			if (current is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)current).seconds;
		}
	}
}
