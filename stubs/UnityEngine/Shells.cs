// Stand-in for the Unity engine's component and asset types owned by other areas: the class lines only; members are in each owner's files.
namespace UnityEngine
{
	public partial class Camera : Behaviour { }
	public partial class Renderer : Component { }
	public partial class MeshRenderer : Renderer { }
	public partial class MeshFilter : Component { }
	public partial class Mesh : Object { }
	public partial class Material : Object { }
	public partial class Shader : Object { }
	public partial class Texture : Object { }
	public partial class Texture2D : Texture { }
	public partial class RenderTexture : Texture { }
	public partial class GUISkin : ScriptableObject { }
	public partial class GUIText : Behaviour { }
	public partial class TextMesh : Component { }

	public partial class AudioSource : Behaviour { }
	public partial class AudioClip : Object { }
	public partial class AudioListener : Behaviour { }

	public partial class Rigidbody : Component { }
	public partial class Collider : Component { }
	public partial class BoxCollider : Collider { }
	public partial class SphereCollider : Collider { }
	public partial class CapsuleCollider : Collider { }
	public partial class CharacterController : Collider { }
	public partial class ConstantForce : Behaviour { }
	public partial class PhysicMaterial : Object { }

	public partial class Animation : Behaviour { }
	public partial class AnimationClip : Object { }
	public partial class LineRenderer : Renderer { }
	public partial class TrailRenderer : Renderer { }
	public partial class ParticleSystem : Component { }
}
