using UnityEngine;

/// <summary>
/// Finds, once a frame, the BroadcastCollider under the pointer through each of its cameras and
/// tells the collider the pointer holds what happens to it.
/// The Input stand-in has touchCount but no touch positions, so the mouse is the one pointer: a
/// touch is mouse button 0 held at Input.mousePosition.
/// </summary>
public class TraceCollider : MonoBehaviour
{
	/// <summary>
	/// The one empty camera set meaning "input detached"; GameUIBase compares against this reference.
	/// </summary>
	public static readonly CameraData[] NullCameraData = new CameraData[0];

	private static TraceCollider instance;
	public static TraceCollider Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Tried in order; the first camera whose ray hits an enabled BroadcastCollider wins.
	/// </summary>
	public CameraData[] cameras = NullCameraData;

	private RaycastHit hit;
	/// <summary>
	/// The last hit on a BroadcastCollider.
	/// </summary>
	public RaycastHit Hit
	{
		get { return hit; }
	}

	private Camera hitCamera;

	// The collider the pointer holds since its press, the camera it was seen through, and whether
	// the pointer is over it now.
	private BroadcastCollider held;
	private Camera heldCamera;
	private bool heldOver;
	private Vector3 lastPosition;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		Vector3 position = Input.mousePosition;
		BroadcastCollider over = Trace(position);

		if (Input.GetMouseButtonDown(0))
		{
			held = over;
			heldCamera = hitCamera;
			heldOver = true;
			if (held != null)
			{
				if (DebugType.Input) Debug.Log("[TraceCollider] InputBegan " + held.name);
				Send(InputPhase.InputBegan);
				Send(InputPhase.Press);
				// The press counts as the first move, so drag listeners get the start point.
				Holding(position, true);
			}
		}
		else if (Input.GetMouseButton(0) && held != null)
		{
			if (heldOver != (over == held))
			{
				heldOver = over == held;
				Send(heldOver ? InputPhase.InputFocusOn : InputPhase.InputFocusOff);
			}
			Holding(position, position != lastPosition);
		}

		if (Input.GetMouseButtonUp(0) && held != null)
		{
			if (DebugType.Input) Debug.Log("[TraceCollider] released " + held.name + (over == held ? " over it" : " off it"));
			if (over == held)
			{
				Send(InputPhase.InputEnded);
				Send(InputPhase.Pressed);
			}
			else if (heldOver)
			{
				Send(InputPhase.InputFocusOff);
			}
			held = null;
		}

		lastPosition = position;
	}

	/// <summary>
	/// Hands the held pointer from one collider to another (JoyControl moves a touch on the
	/// background to the knob); for the new collider the touch begins now.
	/// </summary>
	public void TransferColliderID(BroadcastCollider from, BroadcastCollider to)
	{
		if (held != from)
			return;

		held = to;
		heldOver = true;
		Send(InputPhase.InputBegan);
	}

	private void Holding(Vector3 position, bool moved)
	{
		if (heldOver)
		{
			Send(InputPhase.InputRunning);
			Send(InputPhase.Pressing);
		}
		if (moved)
		{
			Send(InputPhase.InputPhaseDrag);
			held.RaiseDragInput(WorldPosition(position));
		}
	}

	private void Send(InputPhase inputPhase)
	{
		held.RaiseInput(inputPhase);
	}

	private BroadcastCollider Trace(Vector3 position)
	{
		for (int i = 0; i < cameras.Length; i++)
		{
			Camera cam = cameras[i].camera;
			if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy)
				continue;

			RaycastHit cameraHit;
			if (Physics.Raycast(cam.ScreenPointToRay(position), out cameraHit, cameras[i].distance, cameras[i].mask))
			{
				BroadcastCollider found = cameraHit.collider.GetComponent<BroadcastCollider>();
				if (found != null && found.enabled)
				{
					hit = cameraHit;
					hitCamera = cam;
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The pointer in world space, on the plane through the held collider facing its camera.
	/// </summary>
	private Vector3 WorldPosition(Vector3 position)
	{
		Ray ray = heldCamera.ScreenPointToRay(position);
		Vector3 forward = heldCamera.transform.forward;
		float distance = Vector3.Dot(held.transform.position - ray.origin, forward) / Vector3.Dot(ray.direction, forward);
		return ray.GetPoint(distance);
	}
}
