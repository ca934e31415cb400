/*
 * Emits particles and plays an optional clip forward, or rewinds both. Update re-simulates the
 * particle system each frame at a decreasing time until it reaches zero.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {
    public ParticleSystem particle;
    public AnimationClip clip;
	private bool isReversing=false;
	private float time;
	
    void Update() {
        if (isReversing) {
            time -= Time.deltaTime;
            // Clamped to 0..startLifetime. Once at 0, the rewind stops.
            time = Mathf.Clamp(time, 0.0f, particle.startLifetime);
			particle.Simulate(time);
            if (Mathf.Approximately(time, 0.0f)) {
                isReversing = false;
            }
        }
    }

	public void Emit(int count) {
		isReversing=false;
        // Emitting sets a new random seed (1 to 999998).
        particle.randomSeed = (uint) Random.Range(1, 999999);
        particle.Emit(count);
        if (clip!=null) {
            animation[clip.name].speed = 1;
            animation.Play(clip.name);
            animation.Sample();
        }
    }
	
	/// <summary>
	/// Starts from the end of one particle lifetime. For example, with a lifetime of 2 and 50
	/// frames per second, the rewind takes about 100 frames. The clip plays at speed -1 from its
	/// end.
	/// </summary>
	public void Reverse() {
		time=particle.startLifetime;
        isReversing = true;
		particle.Simulate(time);
        
        if (clip!=null) {
            animation[clip.name].speed = -1;
            
            animation.Play(clip.name);
            animation[clip.name].normalizedTime = 1;
            animation.Sample();
        }
    }

    public void Clear() {
        isReversing = false;
        particle.Clear();
    }

    public void SetPosition(Vector3 position) {
        transform.position = position;
    }

    public void SetRotation(Vector3 rotation) {
        transform.rotation = Quaternion.Euler(rotation);
    }
}
