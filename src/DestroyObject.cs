/*
 * Lets other components or callbacks destroy this component's game object.
 */
using UnityEngine;


public class DestroyObject : MonoBehaviour
{
		public void DestroySelf ()
		{
				Destroy (gameObject);
		}
}
