/*
 * Holds any AirPlane inside this trigger at 70 percent of its max_speed.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {

	void OnTriggerStay( Collider colider )
	{
		AirPlane plane = colider.GetComponent<AirPlane>();
		if( plane != null ) {
			plane.engine_speed = plane.max_speed * 0.7f ;
		}
	}
	
}
