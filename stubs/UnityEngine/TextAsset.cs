// Stand-in for the Unity engine (UnityEngine.TextAsset): the bytes of a file the project ships; not Unity's code.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] mBytes;

		internal TextAsset() : this(new byte[0]) { }
		// For the host (Unity has no such constructor): wraps the bytes of a file it read.
		public TextAsset(byte[] bytes) { mBytes = (byte[])bytes.Clone(); }

		public byte[] bytes { get { return (byte[])mBytes.Clone(); } }
	}
}
