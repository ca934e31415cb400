/*
 * Fades this object's material as the watched node sinks below -0.05 in local Y, using its own
 * material instance.
 */
using UnityEngine;
public class NodeShadow : MonoBehaviour
{
	public Transform nodeObj;
	private Material mat;
	private void Start()
	{
		mat = GetComponent<Renderer>().material;
	}
	private void Update()
	{
		if (nodeObj.localPosition.y < -0.05f)
		{
			// Alpha is 1 + y * 0.25, so y = -2 gives 0.5. Above the threshold the color is left as
			// it was.
			mat.color = new Color(1f, 1f, 1f, 1f + nodeObj.localPosition.y * 0.25f);
		}
	}
}
