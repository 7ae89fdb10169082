// Stand-in for the Unity engine (UnityEngine.Behaviour): a component that can be enabled and disabled; not Unity's code.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (!awoken || destroyed || !Engine.IsLive(gameObject)) return;
				if (value) Engine.Activate(this); else Engine.Deactivate(this);
			}
		}
		internal bool isActiveAndEnabled { get { return mEnabled && Engine.IsLive(gameObject); } }
	}
}
