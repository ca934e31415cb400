/*
 * Relays trigger events from colliders tagged Player to subscribers and tracks whether one is
 * inside. inRange changes only when the matching enter or exit event has a subscriber, because the
 * flag is set inside the same check.
 */
using UnityEngine;

public class DrawingSpace : MonoBehaviour {
	
	bool _inRange = false ;
	
	public event TriggerEventHandler OnPlayerTriggerStay ;
	public event TriggerEventHandler OnPlayerTriggerEnter ;
	public event TriggerEventHandler OnPlayerTriggerExit ;
	
	public bool inRange{
		get{
			return _inRange ;
		}
	}
	
	protected virtual void OnTriggerStay( Collider collider )
	{
		if( OnPlayerTriggerStay != null && collider.CompareTag("Player") ) {
			OnPlayerTriggerStay () ;
		}
	}
	
	protected virtual void OnTriggerEnter( Collider collider )
	{
		if( OnPlayerTriggerEnter != null && collider.CompareTag("Player") ) {
			OnPlayerTriggerEnter() ;
			_inRange = true ;
		}
	}
	
	protected virtual void OnTriggerExit( Collider collider )
	{
		if( OnPlayerTriggerExit != null && collider.CompareTag("Player") ) {
			OnPlayerTriggerExit() ;
			_inRange = false ;
		}
	}
}
