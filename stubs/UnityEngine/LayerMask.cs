// Stand-in for the Unity engine's LayerMask: the project's layer table (Unity's built-in layers and the ones the scripts name).
namespace UnityEngine
{
	public partial struct LayerMask
	{
		/// <summary>
		/// Names are fixed here; Unity reads them from the project's layer settings.
		/// </summary>
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "DragLayer";
			names[9] = "ActivateDragArea";
			names[10] = "ChacterRampCollider";
			names[11] = "Pins";
			names[12] = "AnalyticsManager";
		}

		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.mask = i; return m; }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++) if (names[i] == layerName) return i;
			return -1;
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
	}
}
