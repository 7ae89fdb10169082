// Stand-in for the Unity engine (UnityEngine.Texture): keeps the size so results can be read back; draws nothing; not Unity's code.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int mWidth = 1, mHeight = 1;

		internal Texture() { }

		public int width { get { return mWidth; } }
		public int height { get { return mHeight; } }
	}
}
