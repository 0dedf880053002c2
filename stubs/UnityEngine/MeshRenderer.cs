// Stand-in for the Unity engine's MeshRenderer: the bounds of its object's mesh in world space.
namespace UnityEngine
{
	public partial class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter == null || filter.sharedMesh == null)
				{
					return base.bounds;
				}
				Bounds local = filter.sharedMesh.bounds;
				Vector3 min = local.min;
				Vector3 max = local.max;
				Bounds result = new Bounds(transform.TransformPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
					result.Encapsulate(transform.TransformPoint(corner));
				}
				return result;
			}
		}
	}
}
