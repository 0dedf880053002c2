// Stand-in for the Unity engine's TextMesh: a text drawn by the object's MeshRenderer; the code only creates and finds it.
namespace UnityEngine
{
	public partial class TextMesh : Component
	{
	}
}
