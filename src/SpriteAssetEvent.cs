/*
 * Empty serializable type used as the element of SpriteAsset.events.
 */
using UnityEngine;

[System.Serializable]
public class SpriteAssetEvent
{
	
}
