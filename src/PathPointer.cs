using UnityEngine;

public class PathPointer : MonoBehaviour {
	
	void Update () {
		Waypoint pp = MiniGameBase.instance.player.GetCurrentWaypoint() ;
		if( pp != null) {
			Vector2 pos = MiniGameBase.instance.player.transform.position ;
			Vector2 waypos ;
			// With both gate posts set the arrow points at their midpoint, otherwise at the
			// waypoint itself.
			if(pp.p1 != null && pp.p2 != null)
			{
				waypos = Vector3.Lerp(pp.p1.transform.position,pp.p2.transform.position,0.5f);
			}
			else{
					waypos = pp.transform.position ;
			}
			Vector2 dir = new Vector2(waypos.x - pos.x , waypos.y - pos.y );
			// Adds the player's heading because the pointer is rotated in the player's rotated
			// frame.
			float angle = Mathf.Atan2(dir.y,dir.x)*180/3.1415927f+270+MiniGameBase.instance.player.angle;
			transform.localEulerAngles = new Vector3( 0, 0, Mathf.LerpAngle(transform.localEulerAngles.z,angle,Time.deltaTime*5) );
		}
	}
}
