// Stand-in for UnityEngine's Camera (Unity 4 API): the main-camera lookup, the aspect of the configured Screen, and real orthographic and perspective screen<->world mapping.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;

		/// <summary>Width over height of the screen (Screen.width / Screen.height).</summary>
		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>The first enabled camera on an active object tagged "MainCamera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (Camera c in GameObject.CollectComponents(typeof(Camera), false))
				{
					if (!c.enabled)
					{
						continue;
					}
					if (c.CompareTag("MainCamera"))
					{
						return c;
					}
					if (any == null)
					{
						any = c;
					}
				}
				return any;
			}
		}

		/// <summary>Screen pixels (0,0 bottom-left) and z = distance in front of the camera, to world space.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtents(position.z);
			float nx = position.x / Screen.width * 2f - 1f;
			float ny = position.y / Screen.height * 2f - 1f;
			Transform t = transform;
			return t.position + t.right * (nx * half.x) + t.up * (ny * half.y) + t.forward * position.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 d = position - t.position;
			float z = Vector3.Dot(d, t.forward);
			Vector2 half = HalfExtents(z);
			float nx = Vector3.Dot(d, t.right) / half.x;
			float ny = Vector3.Dot(d, t.up) / half.y;
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, z);
		}

		/// <summary>A ray from the near plane through the screen point: along the view for orthographic, away from the eye for perspective.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, direction);
		}

		/// <summary>Half the width and height of the view at distance z.</summary>
		Vector2 HalfExtents(float z)
		{
			float halfHeight = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfHeight * aspect, halfHeight);
		}
	}
}
