/*
 * Plays a one-second bounce on the object's local Y and Z position, with an optional X tilt.
 * Bounce picks random strengths and starts a short random delay, after which Update animates from
 * time 0. At one second EndBounce clears the state and disables the component.
 */
using System.Collections;
using UnityEngine;
public class NodeBounce : MonoBehaviour
{
	public bool noRotation;
	private Vector3 shakePosition;
	private ShakeState shakeState;
	private float randomForceZ;
	private float randomForceY;
	private float randomForceX;
	private float time;
	private void Update()
	{
		if (shakeState == ShakeState.ShakeIn)
		{
			// Y and Z use the absolute bounce so they stay on one side; the tilt keeps its sign.
			// Local X is left unchanged.
			float z = randomForceZ * Mathf.Abs(Mathfx.Bounce(time, 1));
			float y = randomForceY * Mathf.Abs(Mathfx.Bounce(time, 1));
			float x = randomForceX * Mathfx.Bounce(time, 1);
			time += Time.deltaTime;
			transform.localPosition = new Vector3(transform.localPosition.x, y, z);
			if (!noRotation)
			{
				transform.localRotation = Quaternion.Euler(new Vector3(x, 0f, 0f));
			}
			if (time >= 1f)
			{
				EndBounce();
			}
		}
	}
	public void Bounce(float r)
	{
		// Example: r = 1 gives Y between 0.85 and 1.15, Z between 0.05 and 0.35, and a tilt of up
		// to 8 degrees either way.
		randomForceY = r + Random.Range(-0.15f, 0.15f);
		randomForceZ = r * 0.2f + Random.Range(-0.15f, 0.15f);
		randomForceX = Random.Range(-8f, 8f);
		StartCoroutine("ShakeRandomDelay");
	}
	private IEnumerator ShakeRandomDelay()
	{
		// The wait of up to 0.06 s plus one frame keeps objects bounced in the same frame from
		// moving in lockstep.
		yield return new WaitForSeconds(Random.Range(0f, 0.06f));
		yield return null;
		shakeState = ShakeState.ShakeIn;
		time = 0f;
	}
	private void EndBounce()
	{
		shakeState = ShakeState.None;
		enabled = false;
	}
}
