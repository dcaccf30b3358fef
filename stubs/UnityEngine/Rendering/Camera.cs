// Stand-in for Unity: Camera. It renders nothing; it keeps what is set on it and does the real
// projection for ScreenPointToRay / WorldToScreenPoint / WorldToViewportPoint.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	public partial class Camera : Behaviour
	{
		private static List<Camera> s_cameras = new List<Camera>();

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		public DepthTextureMode depthTextureMode;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public bool useOcclusionCulling = true;
		public bool hdr;

		public Camera()
		{
			s_cameras.Add(this);
		}

		public static Camera main
		{
			get
			{
				foreach (Camera camera in s_cameras)
				{
					if (camera != null && camera.isActiveAndEnabled && camera.gameObject.CompareTag("MainCamera")) return camera;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				s_cameras.RemoveAll(c => c == null);
				return s_cameras.FindAll(c => c.isActiveAndEnabled).ToArray();
			}
		}

		public bool isOrthoGraphic
		{
			get { return orthographic; }
			set { orthographic = value; }
		}

		public float aspect { get { return pixelWidth / (float)pixelHeight; } }
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

		/// <summary>
		/// Read-only here and always built from the transform, while Unity also allows setting it.
		/// </summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				// Unity's view space looks down -z.
				Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1f, 1f, -1f));
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}

		/// <summary>
		/// Read-only here and rebuilt from fieldOfView, aspect and the clip planes on every read;
		/// Unity's projectionMatrix can also be set, and a set matrix then holds until
		/// ResetProjectionMatrix.
		/// </summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (orthographic)
				{
					float half_width = orthographicSize * aspect;
					return Matrix4x4.Ortho(-half_width, half_width, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector3 clip = projectionMatrix.MultiplyPoint(view);
			return new Vector3((clip.x + 1f) * 0.5f, (clip.y + 1f) * 0.5f, -view.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			Rect pixels = pixelRect;
			return new Vector3(pixels.x + viewport.x * pixels.width, pixels.y + viewport.y * pixels.height, viewport.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			return new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 inverse = (projectionMatrix * worldToCameraMatrix).inverse;
			float ndc_z = orthographic ? 0f : ClipDepth(position.z);
			Vector3 world = inverse.MultiplyPoint(new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, ndc_z));
			if (orthographic) world += transform.forward * position.z;
			return world;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		private float ClipDepth(float distance)
		{
			Vector3 clip = projectionMatrix.MultiplyPoint(new Vector3(0f, 0f, -distance));
			return clip.z;
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Matrix4x4 inverse = (projectionMatrix * worldToCameraMatrix).inverse;
			Vector3 near = inverse.MultiplyPoint(new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, -1f));
			Vector3 far = inverse.MultiplyPoint(new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, 1f));
			return new Ray(near, (far - near).normalized);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		/// <summary>
		/// Draws nothing in this stub, whereas Unity's Render draws the camera's view into its
		/// target at once.
		/// </summary>
		public void Render() { }
	}
}
