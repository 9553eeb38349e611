// Stand-in for the Unity engine (UnityEngine): Camera. Nothing is rendered, but the projection is real:
// the camera looks down its +Z, screen pixels start at the bottom-left, perspective or orthographic.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2
	}

	public sealed class Camera : Behaviour
	{
		float m_Aspect = -1f;

		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public bool orthographic { get; set; }

		/// <summary>
		/// This stub starts the size at 100, while a camera that Unity creates starts at 5.
		/// </summary>
		public float orthographicSize { get; set; } = 100f;

		public float depth { get; set; }

		public int cullingMask { get; set; } = -1;

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);

		public RenderTexture targetTexture { get; set; }

		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)PixelWidth / PixelHeight; }
			set { m_Aspect = value; }
		}

		int PixelWidth { get { return (object)targetTexture != null ? targetTexture.width : Screen.width; } }

		int PixelHeight { get { return (object)targetTexture != null ? targetTexture.height : Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Live())
				{
					if (c.m_GameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public static Camera[] allCameras { get { return Live().ToArray(); } }

		static List<Camera> Live()
		{
			List<Camera> cameras = new List<Camera>();
			foreach (GameObject go in Runtime.s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				Camera c = go.GetComponent<Camera>();
				if ((object)c != null && c.m_Enabled)
					cameras.Add(c);
			}
			return cameras;
		}

		/// <summary>
		/// Renders nothing in this stub, while Unity's Camera.Render draws the camera's view into
		/// its target at once.
		/// </summary>
		public void Render()
		{
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 v = Quaternion.Inverse(t.rotation) * (position - t.position);
			float x, y;
			if (orthographic)
			{
				x = v.x / (orthographicSize * aspect);
				y = v.y / orthographicSize;
			}
			else
			{
				float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				x = v.x / (v.z * tanHalf * aspect);
				y = v.y / (v.z * tanHalf);
			}
			return new Vector3((x + 1f) * 0.5f * PixelWidth, (y + 1f) * 0.5f * PixelHeight, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / PixelWidth, position.y / PixelHeight, position.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Transform t = transform;
			float x = position.x * 2f - 1f;
			float y = position.y * 2f - 1f;
			if (orthographic)
			{
				Vector3 local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
				return new Ray(t.position + t.rotation * local, t.rotation * Vector3.forward);
			}
			float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 dir = new Vector3(x * tanHalf * aspect, y * tanHalf, 1f);
			return new Ray(t.position + t.rotation * (dir * nearClipPlane), t.rotation * dir);
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			Camera c = (Camera)source;
			m_Aspect = c.m_Aspect;
			fieldOfView = c.fieldOfView;
			nearClipPlane = c.nearClipPlane;
			farClipPlane = c.farClipPlane;
			orthographic = c.orthographic;
			orthographicSize = c.orthographicSize;
			depth = c.depth;
			cullingMask = c.cullingMask;
			clearFlags = c.clearFlags;
			backgroundColor = c.backgroundColor;
			targetTexture = c.targetTexture;
		}
	}
}
