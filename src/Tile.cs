/*
 * Animates a tile with a short shake or with a drop-in and bounce, ending at the local position
 * recorded in Awake. Shake and FallDown set a target position and start a coroutine that, after a
 * random delay, sets shakeState and resets time. Update then runs ShakeIn into ShakeOut, or
 * FallDown into FallBounce, and EndShake disables the component. Awake starts the component
 * disabled, and neither Shake nor FallDown enables it, so Update runs only once the component is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tile : MonoBehaviour
{
	private Vector3 startPosition;
	private Vector3 shakePosition;

	private ShakeState shakeState;
	public bool onlyZ = false;
	private float time = 0f;

	private float randomBounceForce;

	// Use this for initialization
	public void Awake () 
	{
		startPosition = transform.localPosition;
		enabled = false;
	}
	
	public void SelfDestroy()
	{
		gameObject.transform.parent = null;
		Destroy(gameObject);
	}
	
	public void Shake () 
	{
		// Inactive tiles are skipped because a coroutine cannot be started on an inactive object.
		if(!gameObject.activeSelf) return;
		
		float Deltax;
		// Each offset is 2.5 to 3.2 in size with a random sign, and the y offset is reused for z.
		if (Random.value > 0.5f)
			Deltax = Random.Range(-3.2f, -2.5f);
		else
			Deltax = Random.Range(2.5f, 3.2f);
		
		float Deltay;
		if (Random.value > 0.5f)
			Deltay = Random.Range(-3.2f, -2.5f);
		else
			Deltay = Random.Range(2.5f, 3.2f);
		
		shakePosition = new Vector3(transform.localPosition.x + Deltax, transform.localPosition.y + Deltay, transform.localPosition.z + Deltay);
		StartCoroutine("ShakeRandomDelay", ShakeState.ShakeIn);
	}
	
	public void FallDown()
	{
		if(!gameObject.activeSelf) return;
		
		// The tile jumps 400 units out at once (in z only, or in both y and z) and falls back
		// after the delay.
		if(onlyZ)
			shakePosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + 400);
		else
			shakePosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 400, transform.localPosition.z + 400);
		transform.localPosition = shakePosition;
		
		StartCoroutine("FallDownDelay", ShakeState.FallDown);
	}
	
	IEnumerator FallDownDelay(ShakeState shakeType) 
	{
		yield return new WaitForSeconds(0.4f);
		// The total wait before falling is 0.4 to 0.6 seconds, so the tiles land slightly
		// staggered.
		yield return new WaitForSeconds((Random.Range(0f, 0.2f)));
		shakeState = shakeType;
		time = 0f;
	}
	
	IEnumerator ShakeRandomDelay(ShakeState shakeType) 
	{
		yield return new WaitForSeconds((Random.Range(0f, 0.16f)));
		shakeState = shakeType;
		time = 0f;
	}
	
	void Update()
	{
		if(shakeState == ShakeState.ShakeIn)
		{
			// At a rate of 20, the shake-in lasts about 0.05 seconds, while ShakeOut at 2.5 takes
			// about 0.4 seconds.
			time += Time.deltaTime * 20;
			transform.localPosition = Mathfx.Lerp(startPosition, shakePosition, time);
			
			if(time >= 1f)
			{
				// Leftover time carries into ShakeOut instead of being dropped.
				time -= 1f;
				shakeState = ShakeState.ShakeOut;
			}
		}
		
		if (shakeState == ShakeState.ShakeOut)
		{
			time += Time.deltaTime * 2.5f;
			transform.localPosition = Mathfx.Berp(shakePosition, startPosition, time);
			if(time >= 1f)
			{
				EndShake();
			}
		}
		
		if(shakeState == ShakeState.FallDown)
		{
			// The fall takes about 1/1.6 = 0.625 seconds and is followed by a bounce of the same
			// length.
			time += Time.deltaTime * 1.6f;
			transform.localPosition = Mathfx.Sinerp(shakePosition, startPosition, time);
			if(time >= 1f)
			{
				time = 0f;
				shakeState = ShakeState.FallBounce;
				randomBounceForce = Random.Range(3.5f, 4.5f);
			}
		}
		
		if(shakeState == ShakeState.FallBounce)
		{
			float bounceHeight;
			if(onlyZ)
				bounceHeight = startPosition.z + randomBounceForce * Mathfx.Bounce(time, 1);
			else
				bounceHeight = startPosition.y + randomBounceForce * Mathfx.Bounce(time, 1);
			
			time += Time.deltaTime * 1.6f;
			
			if(onlyZ)
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, bounceHeight);
			else
				transform.localPosition = new Vector3(transform.localPosition.x, bounceHeight, bounceHeight - startPosition.y + startPosition.z);
			
			if(time >= 1f)
			{
				// Snaps exactly to startPosition, so no leftover bounce offset remains after the
				// last frame.
				transform.localPosition = startPosition;
				EndShake();
			}
		}
	}
	
	void EndShake()
	{
		shakeState = ShakeState.None;
		enabled = false;
	}
}
