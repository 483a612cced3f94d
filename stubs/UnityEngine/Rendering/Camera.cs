// Stand-in for the Unity engine: Camera, with a plain orthographic mapping between screen, viewport and world (see README.md).
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { var r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public float aspect { get { var p = pixelRect; return p.height == 0f ? 1f : p.width / p.height; } }

		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); } }
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }

		/// <summary>
		/// Every camera maps as orthographic here, with no perspective case; in Unity a camera is
		/// perspective unless orthographic is set, and a new one starts perspective.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var local = new Vector3((v.x * 2f - 1f) * orthographicSize * aspect, (v.y * 2f - 1f) * orthographicSize, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			var local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = orthographicSize == 0f ? 1f : orthographicSize;
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}
	}
}
