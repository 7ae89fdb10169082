// Stand-in for the Unity engine (UnityEngine.Renderer): keeps materials and switches so results can be read back; draws nothing; not Unity's code.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool mEnabled = true;
		Material mSharedMaterial;
		bool mCastShadows = true, mReceiveShadows = true, mUseLightProbes;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public bool castShadows { get { return mCastShadows; } set { mCastShadows = value; } }
		public bool receiveShadows { get { return mReceiveShadows; } set { mReceiveShadows = value; } }
		public bool useLightProbes { get { return mUseLightProbes; } set { mUseLightProbes = value; } }
		public Material sharedMaterial { get { return mSharedMaterial; } set { mSharedMaterial = value; } }

		// As in Unity: the first read makes this renderer its own copy of the shared material and uses it from then on.
		public Material material
		{
			get
			{
				if (mSharedMaterial == null) return null;
				if (mSharedMaterial.owner != this)
				{
					var copy = new Material(mSharedMaterial);
					copy.name = mSharedMaterial.name + " (Instance)";
					copy.owner = this;
					mSharedMaterial = copy;
				}
				return mSharedMaterial;
			}
			set { mSharedMaterial = value; }
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return transform.TransformBounds(filter == null || filter.sharedMesh == null ? new Bounds() : filter.sharedMesh.bounds);
			}
		}
	}
}
