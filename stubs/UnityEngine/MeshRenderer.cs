// Stand-in for the Unity engine (UnityEngine.MeshRenderer): the renderer of a MeshFilter's mesh; draws nothing; not Unity's code.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
