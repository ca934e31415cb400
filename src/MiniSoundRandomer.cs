/*
 * Plays the SoundPlayer on this object once at start.
 */
using UnityEngine;

public class MiniSoundRandomer : MonoBehaviour {
	
	SoundPlayer player ;
	public AudioClip[] clips ;
	
	void Start ()
	{
		player = GetComponent<SoundPlayer>() ;
		player.Play() ;
	}
}
