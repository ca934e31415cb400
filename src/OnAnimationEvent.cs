/*
 * Forwards an integer animation event to SendEvent, if assigned.
 */
using UnityEngine;

public class OnAnimationEvent : MonoBehaviour {
	public OnEvent SendEvent;
	
	public void OnEventInt(int id){
		if(SendEvent!=null)
			SendEvent(id);
	}
}
