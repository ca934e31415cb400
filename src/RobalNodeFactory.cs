/*
 * Pools RobalNodes: GetNode activates the last free node and marks it used, and ReleaseNode
 * detaches it, parks it at x 2000 and deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobalNodeFactory : MonoBehaviour
{
	public List<RobalNodes> freeNodes;
	public List<RobalNodes> usedNodes;
	
	public RobalNodes GetNode()
	{
		// An empty freeNodes list makes this index -1, and the call throws.
		var node = freeNodes[freeNodes.Count - 1];
		freeNodes.Remove(node);
		usedNodes.Add(node);
		
		node.gameObject.SetActive(true);
		return node;
	}
	
	public void ReleaseNode(RobalNodes node)
	{
		usedNodes.Remove(node);
		freeNodes.Add(node);
		
		node.transform.parent = null;
		node.transform.position = new Vector3(2000f, 0f, 0f);
		node.gameObject.SetActive(false);
	}
}
