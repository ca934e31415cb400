using UnityEngine;

/// <summary>
/// Shakes the camera it sits on with random offsets that die away on real time, so the shake
/// also runs while the game time is stopped. The offset is put on after the camera has been
/// moved for the frame and taken off again before the next one, so it adds to whatever moves the
/// camera (GameCamera sets the position every frame).
/// </summary>
public class CameraShake : MonoBehaviour
{
	/// <summary>
	/// Largest offset at the start of a shake, in world units; the mini-games set it per crash.
	/// A value of 0 or less gives no shake.
	/// </summary>
	public float ShakeIntensity = 1f;
	
	/// <summary>
	/// Offset lost per real second.
	/// </summary>
	private const float DECAY = 2f;
	
	private float intensity;
	private Vector3 offset;
	private float lastTime;
	
	public void Shake()
	{
		intensity = ShakeIntensity;
		lastTime = Time.realtimeSinceStartup;
	}
	
	private void LateUpdate()
	{
		transform.localPosition -= offset;
		offset = Vector3.zero;
		
		if (intensity <= 0f) {
			return;
		}
		
		float timeNow = Time.realtimeSinceStartup;
		intensity -= DECAY * (timeNow - lastTime);
		lastTime = timeNow;
		
		if (intensity > 0f) {
			offset = new Vector3(Random.Range(-intensity, intensity), Random.Range(-intensity, intensity), Random.Range(-intensity, intensity));
			transform.localPosition += offset;
		}
	}
}
