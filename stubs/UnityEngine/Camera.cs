// Stand-in for the Unity engine's Camera: orthographic and perspective projections between world, viewport and screen; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		private static readonly List<Camera> _cameras = new List<Camera>();

		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		public Camera()
		{
			lock (_cameras)
			{
				_cameras.Add(this);
			}
		}

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject tagged in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera camera = tagged.GetComponent<Camera>();
					if (camera != null && camera.enabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		/// <summary>The enabled cameras of active objects in the scene, by depth.</summary>
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> result = new List<Camera>();
				lock (_cameras)
				{
					_cameras.RemoveAll(c => c == null);
					foreach (Camera camera in _cameras)
					{
						if (camera.enabled && camera.IsInScene())
						{
							result.Add(camera);
						}
					}
				}
				result.Sort((a, b) => a.depth.CompareTo(b.depth));
				return result.ToArray();
			}
		}

		/// <summary>The camera that draws the given layer: Camera.main when it does, else the deepest other one.</summary>
		public static Camera FindCameraForLayer(int layer)
		{
			Camera mainCamera = main;
			if (mainCamera != null && mainCamera.RendersLayer(layer))
			{
				return mainCamera;
			}
			Camera[] cameras = allCameras;
			for (int i = cameras.Length - 1; i >= 0; i--)
			{
				if (cameras[i].RendersLayer(layer))
				{
					return cameras[i];
				}
			}
			return null;
		}

		private bool IsInScene()
		{
			return !gameObject.isPrefab && gameObject.activeInHierarchy;
		}

		public bool RendersLayer(int layer)
		{
			return (cullingMask & (1 << layer)) != 0;
		}

		public Rect pixelRect
		{
			get
			{
				float width = targetTexture != null ? targetTexture.width : Screen.width;
				float height = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * width, rect.y * height, rect.width * width, rect.height * height);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }

		public int pixelHeight { get { return (int)pixelRect.height; } }

		public float aspect
		{
			get
			{
				Rect pixels = pixelRect;
				return pixels.height > 0f ? pixels.width / pixels.height : 1f;
			}
		}

		// Half the height of the view at a distance in front of the camera.
		private float HalfHeightAt(float distance)
		{
			return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeightAt(local.z);
			if (halfHeight == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3((local.x / (halfHeight * aspect) + 1f) * 0.5f, (local.y / halfHeight + 1f) * 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeightAt(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfHeight * aspect, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			return new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 nearPoint = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : (nearPoint - transform.position).normalized;
			return new Ray(nearPoint, direction);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		/// <summary>Draws nothing: clears the target texture to the background colour and tells the camera's scripts.</summary>
		public void Render()
		{
			gameObject.SendMessage("OnPreRender", null, SendMessageOptions.DontRequireReceiver);
			if (targetTexture != null)
			{
				// Unity clears the camera according to its clear flags and then draws the scene.
				// This stub has no clear flags, so whenever a target texture is set, it fills it
				// with backgroundColor.
				targetTexture.Clear(backgroundColor);
			}
			gameObject.SendMessage("OnPostRender", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
