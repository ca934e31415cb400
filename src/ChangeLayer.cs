using UnityEngine;

public static class ChangeLayer
{
	/// <summary>
	/// Puts root and everything under it on the layer.
	/// </summary>
	public static void ChangeLayerRecursivity(Transform root, int layer)
	{
		root.gameObject.layer = layer;
		foreach (Transform child in root)
		{
			ChangeLayerRecursivity(child, layer);
		}
	}
}
