/*
 * Plays an object's animation clips in a loop, either in order or at random, with an optional
 * start delay and optional random pauses between clips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum RandomAnimationPlayMode
{
	OneAfterAnother,
	Random,
}

[AddComponentMenu("Animation/Random Animation")]
public class RandomAnimation : MonoBehaviour
{
	public AnimationClip[] animClips;
	public RandomAnimationPlayMode playMode;
	public bool randomDelayEnabled;
	public float delay;
	public float randomDelay;
	
	private int currentIndex = -1;
	/// <summary>
	/// Nothing starts without an Animation component that has clips. An empty animClips is filled
	/// with every clip of that component, and the loop then runs as a coroutine.
	/// </summary>
	private void OnEnable()
	{
		if (animation == null || animation.GetClipCount() == 0)
		{
			return;
		}
		if (animClips.Length == 0)
		{
			List<AnimationClip> myAnims = new List<AnimationClip>();
			foreach(AnimationState state in animation){
				myAnims.Add(animation.GetClip(state.name));
			}
			animClips = myAnims.ToArray();
		}
		if (animClips.Length > 0)
		{
			StartCoroutine ("Play");	
		}
		
	}
	
	IEnumerator Play()
	{
		if ( randomDelayEnabled )
		{
			float random = Random.Range(0, randomDelay);
			yield return new WaitForSeconds( random);
		}
		else if( delay > 0 )
		{
			yield return new WaitForSeconds(delay);
		}
		while (true)
		{
			if (playMode == RandomAnimationPlayMode.OneAfterAnother)
			{
				// Starts at index 0 because currentIndex begins at -1, then wraps around: with 3
				// clips the order is 0, 1, 2, 0.
				currentIndex = (currentIndex + 1) % animClips.Length;
			} 
			else if (playMode == RandomAnimationPlayMode.Random)
			{
				currentIndex = Random.Range(0, animClips.Length);
			}
			
			// Rewinding restarts a clip that is already playing.
			animation.Rewind (animClips[currentIndex].name);
			animation.Play (animClips[currentIndex].name);
			
			// Waits one clip length before choosing the next clip.
			yield return new WaitForSeconds(animClips[currentIndex].length);
			
			if (randomDelayEnabled)
			{
				float nextDelay = Random.Range(0, randomDelay);
				yield return new WaitForSeconds(nextDelay);
			}
		}
	}
}
