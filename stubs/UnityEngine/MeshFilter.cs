// Stand-in for the Unity engine (UnityEngine.MeshFilter): holds the mesh a renderer would draw; not Unity's code.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		Mesh mSharedMesh;

		public Mesh sharedMesh { get { return mSharedMesh; } set { mSharedMesh = value; } }

		// As in Unity: the first read gives this filter its own copy of the shared mesh (a new mesh if none) and uses it from then on.
		public Mesh mesh
		{
			get
			{
				if (mSharedMesh == null) { mSharedMesh = new Mesh(); mSharedMesh.owner = this; }
				else if (mSharedMesh.owner != this)
				{
					Mesh copy = mSharedMesh.Duplicate();
					copy.name = mSharedMesh.name + " Instance";
					copy.owner = this;
					mSharedMesh = copy;
				}
				return mSharedMesh;
			}
			set { mSharedMesh = value; if (value != null) value.owner = this; }
		}
	}
}
