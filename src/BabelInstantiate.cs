using UnityEngine;

/// <summary>
/// A background bubble spawned by InstantiateObject: it plays its animation once and is destroyed
/// when the animation ends.
/// </summary>
public class BabelInstantiate : MonoBehaviour
{
	public void PlayAnimation()
	{
		animation.Play();
		Destroy(gameObject, animation.clip.length);
	}
}
