using System;
using UnityEngine;

/// <summary>
/// One camera TraceCollider casts the pointer through, with the layers and distance its ray
/// tests.
/// </summary>
[Serializable]
public class CameraData
{
	public Camera camera;
	public LayerMask mask = -1;
	public float distance = Mathf.Infinity;
}
