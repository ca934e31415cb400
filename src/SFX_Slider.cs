/*
 * A volume slider that keeps the base slider's drag handling and, when the input ends, plays one
 * fixed effect sample so the effect level can be heard; its Update is deliberately empty.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class SFX_Slider : UI_Slider 
{
	bool analogSliding = false;
	protected override void HandleButtonInput (InputPhase input, BroadcastCollider broadcastCollider)
	{
		// Converts the pointer to world space through the main camera, the same way the base class
		// maps a drag.
		if (input == InputPhase.InputPhaseDrag) {
			HandleVolumeDrag (Camera.main.ScreenToWorldPoint (Input.mousePosition));
		} 
		if (input == InputPhase.InputEnded)
		{
			PlaySample();
		}
	}
	
	IEnumerator Wait ()
	{
		analogSliding = false;
		DateTime waitTime = DateTime.Now.AddSeconds( 0.2f );
		while ( DateTime.Now < waitTime ) 
			yield return null;
		PlaySample();
	}
	void PlaySample()
	{
		SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx, "2a-1");
	}
	
	protected override void Update ()
	{
	}
}
