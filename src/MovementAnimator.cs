/*
 * Plays one of a set of legacy clips whose time follows the shared AnimationEvaluate cycle rather
 * than its own clock. StartAnimation disables the previous state, plays the chosen clip at the
 * stored speed and seeks it to AnimationEvaluate.Delta. AnimationNormalizedTime also reads the
 * shared cycle.
 */
using UnityEngine;

public class MovementAnimator : MonoBehaviour
{
	public MovementWasEnded AnimationEnded;

	public Animation thisAnimation;
	public AnimationClip[] animations;

	private int actualAnimation;
	private AnimationState currentState;
	private float animationSpeed;
	public bool onAnimationEnd = true;

	public float delta;
	public float normalizedDelta;
	
	public int CurrentAnimation
	{
		get
		{
			return this.actualAnimation;
		}
	}
	
	/// <summary>
	/// Starts from the clip at index 0, because actualAnimation is still zero here, so the
	/// animations array must not be empty.
	/// </summary>
	private void Awake()
	{
		currentState = thisAnimation[animations[actualAnimation].name];
	}
	
	private float Delta
	{
		get
		{
			return AnimationEvaluate.Delta;
		}
	}
	
	public void StartAnimation(int animationId)
	{
		if (currentState != null)
		{
			currentState.enabled = false;
		}

		actualAnimation = animationId;
		currentState = thisAnimation[animations[actualAnimation].name];
		
		currentState.speed = animationSpeed;
		thisAnimation.Play(currentState.name);
		currentState.time = AnimationEvaluate.Delta;
		thisAnimation.Sample();
	}
	
	/// <summary>
	/// The setter also keeps the value, so the next StartAnimation applies it to the new state.
	/// </summary>
	public float AnimationSpeed
	{
		set
		{
			currentState.speed = value;
			animationSpeed = value;
		}
		get
		{
			return currentState.speed;
		}
	}
	
	public void AnimationEnd(float newDelta)
	{
		if (!onAnimationEnd)
		{
			if (this.AnimationEnded != null)
			{
				this.AnimationEnded.Invoke();
			}
			return;
		}
		
		if (this.AnimationEnded != null)
		{
			this.AnimationEnded.Invoke();
		}
	}

	public float AnimationLength
	{
		get
		{
			return currentState.length;
		}
	}

	public float AnimationTime
	{
		get
		{
			return currentState.time;
		}
	}

	public float AnimationNormalizedTime
	{
		get
		{
			return AnimationEvaluate.NormalizedDelta;
		}
	}
}
