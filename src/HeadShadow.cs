/*
 * Keeps a shadow under a head bone: each frame it copies the bone's horizontal position, pins its
 * local height, and fades the material as the head object drops.
 */
using UnityEngine;

public class HeadShadow : MonoBehaviour 
{
	public Transform headBone;
	public Transform headObj;
	public Vector3 offset = new Vector3(0.2f, -0.45f, 0f);
	
	private Transform thisTransform;
	private Material mat;
	
	private void Start()
	{
		mat = GetComponent<Renderer>().material;
		thisTransform = transform;
	}
	
	private void Update()
	{
		var newPos = headBone.position;
		newPos.y = thisTransform.position.y;
		
		thisTransform.position = newPos;
		
		thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + offset.x, offset.y, thisTransform.localPosition.z + offset.z);
		
		if (headObj.localPosition.y < -0.05f)
		{
			// Alpha is 1 plus half the drop, e.g. a local y of -0.5 gives 0.75; above -0.05 the
			// last colour stays.
			mat.color = new Color(1f, 1f, 1f, 1f + headObj.localPosition.y * 0.5f);
		}
	}
}
