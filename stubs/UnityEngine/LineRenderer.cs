// Stand-in for the Unity engine's LineRenderer: keeps the points of the line (nothing is drawn).
namespace UnityEngine
{
	public partial class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_Positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return m_Positions[index];
		}
	}
}
