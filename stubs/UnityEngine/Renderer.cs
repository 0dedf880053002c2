// Stand-in for the Unity engine's Renderer: draws nothing; keeps enabled, material (copied for the renderer on its first read) and shadow flags and tells scripts when it becomes visible.
namespace UnityEngine
{
	public partial class Renderer : Component
	{
		[SerializeField]
		private bool _enabled = true;
		[SerializeField]
		private Material _material;
		public bool castShadows = true;
		public bool receiveShadows = true;

		private bool _wasVisible;
		private Material _ownMaterial;   // the copy that reading material made for this renderer

		// The layers some camera draws, worked out once a frame for every renderer's visibility check.
		private static int _drawnLayersFrame = -1;
		private static int _drawnLayers;

		private static int DrawnLayers
		{
			get
			{
				if (_drawnLayersFrame != Time.frameCount)
				{
					_drawnLayersFrame = Time.frameCount;
					_drawnLayers = 0;
					foreach (Camera camera in Camera.allCameras)
					{
						_drawnLayers |= camera.cullingMask;
					}
				}
				return _drawnLayers;
			}
		}

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>This renderer's own material: the first read makes it a copy of the shared one.</summary>
		public Material material
		{
			get
			{
				if (_material != null && _material != _ownMaterial)
				{
					_material = _ownMaterial = new Material(_material);
				}
				return _material;
			}
			set { _material = value; }
		}

		public Material sharedMaterial
		{
			get { return _material; }
			set { _material = value; }
		}

		/// <summary>World bounds of what it draws; a renderer with no geometry sits at its position with no size.</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>True when enabled on an active object and some camera draws its layer.</summary>
		public bool isVisible
		{
			get { return _enabled && gameObject.activeInHierarchy && Camera.FindCameraForLayer(gameObject.layer) != null; }
		}

		protected internal override void EngineUpdate()
		{
			bool visible = _enabled && (DrawnLayers & (1 << gameObject.layer)) != 0;
			if (visible != _wasVisible)
			{
				_wasVisible = visible;
				gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
