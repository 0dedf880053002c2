// Stand-in for the Unity engine's MeshFilter: holds the mesh its object draws.
namespace UnityEngine
{
	public partial class MeshFilter : Component
	{
		[SerializeField]
		private Mesh _mesh;

		public Mesh mesh
		{
			get
			{
				if (_mesh == null)
				{
					_mesh = new Mesh();
				}
				return _mesh;
			}
			set { _mesh = value; }
		}

		public Mesh sharedMesh
		{
			get { return _mesh; }
			set { _mesh = value; }
		}
	}
}
