/*
 * Applies inspector settings to the default clip's animation state when the object wakes: the
 * playback speed, the wrap mode and a starting normalized time, which is either random between 0
 * and 1 or the set value clamped to that range.
 */
using UnityEngine;

public class AnimationProps : MonoBehaviour {
    public float speed;
    public float normalizedTime;
    public bool randomNormalizedTime;
    public WrapMode wrapMode;

    void Awake()
    {
        animation[animation.clip.name].speed = speed;
        if (randomNormalizedTime)
            animation[animation.clip.name].normalizedTime = Random.Range(0f, 1f);
        else
            animation[animation.clip.name].normalizedTime = Mathf.Clamp01(normalizedTime);
        animation[animation.clip.name].wrapMode = wrapMode;
    }	
}
