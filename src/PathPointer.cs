/*
 * Turns this object to point from the player toward the current waypoint, or toward the midpoint
 * of p1 and p2 when both exist. Adding the player's heading keeps it correct on the rotating view,
 * and LerpAngle at 5*deltaTime eases the turn; with no waypoint left it keeps its last rotation.
 */
using UnityEngine;

public class PathPointer : MonoBehaviour {
	
	void Update () {
		Waypoint waypoint = MiniGameBase.instance.player.GetCurrentWaypoint() ;
		if( waypoint != null) {
			Vector2 pos = MiniGameBase.instance.player.transform.position ;
			Vector2 waypos ;
			if(waypoint.p1 != null && waypoint.p2 != null)
			{
				waypos = Vector3.Lerp(waypoint.p1.transform.position,waypoint.p2.transform.position,0.5f);
			}
			else{
					waypos = waypoint.transform.position ;
			}
			Vector2 dir = new Vector2(waypos.x - pos.x , waypos.y - pos.y );
			// +270 matches AirPlane's zero-on-+Y heading: a target straight above gives 90 + 270 =
			// 360.
			float angle = Mathf.Atan2(dir.y,dir.x)*180/Mathf.PI+270+MiniGameBase.instance.player.angle;
			transform.localEulerAngles = new Vector3( 0, 0, Mathf.LerpAngle(transform.localEulerAngles.z,angle,Time.deltaTime*5) );
		}
	}
}
