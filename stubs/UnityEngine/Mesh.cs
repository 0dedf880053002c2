// Stand-in for the Unity engine's Mesh: vertex, uv, colour and triangle arrays with their bounds.
namespace UnityEngine
{
	public partial class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private Vector2[] _uv = new Vector2[0];
		private Color[] _colors = new Color[0];
		private int[] _triangles = new int[0];
		private Bounds _bounds;

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set
			{
				_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				RecalculateBounds();
			}
		}

		public int vertexCount { get { return _vertices.Length; } }

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public Color[] colors
		{
			get { return (Color[])_colors.Clone(); }
			set { _colors = value != null ? (Color[])value.Clone() : new Color[0]; }
		}

		public int[] triangles
		{
			get { return (int[])_triangles.Clone(); }
			set
			{
				// Unity also rejects a length not a multiple of 3; this stub does not.
				if (value != null)
				{
					foreach (int index in value)
					{
						if (index < 0 || index >= _vertices.Length)
						{
							Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
							return;
						}
					}
				}
				// Unity recalculates the bounds on assigning triangles; this stub does so on
				// assigning vertices instead.
				_triangles = value != null ? (int[])value.Clone() : new int[0];
			}
		}

		public Bounds bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		public void Clear()
		{
			_vertices = new Vector3[0];
			_uv = new Vector2[0];
			_colors = new Color[0];
			_triangles = new int[0];
			_bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				_bounds = new Bounds();
				return;
			}
			Bounds result = new Bounds(_vertices[0], Vector3.zero);
			for (int i = 1; i < _vertices.Length; i++)
			{
				result.Encapsulate(_vertices[i]);
			}
			_bounds = result;
		}
	}
}
