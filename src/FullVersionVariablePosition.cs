/*
 * Places obj at oryginalPos in the full version, and screenHeight units lower in local y
 * otherwise. obj defaults to this transform and cam to the main camera.
 */
using UnityEngine;

public class FullVersionVariablePosition : MonoBehaviour {
	
	public Camera cam;
	public float screenHeight = 50f;
	public Transform obj;
	public Vector3 oryginalPos;
	private bool _once = false;
	
	protected virtual void Awake () {
	}
	
	void OnEnable () {

	}
	
	/// <summary>
	///  Main Method to Shift Elements
	/// </summary>
	public virtual void AdjustPosition () {
		if(obj == null) obj = transform;
		
		// x and z are taken from obj only on the first call, so later moves are not picked up; y
		// always comes from oryginalPos as set on the component.
		if(!_once)
		{
			_once = true;
			oryginalPos.x = obj.localPosition.x;
			oryginalPos.z = obj.localPosition.z;
		}
		
		if( cam == null )
		{
			cam = Camera.main;
		}

		
		if(GamePlayerPrefs.IsFullVersion)
		{
			obj.localPosition = oryginalPos;
		}
		else
		{
			
			float wyskokoscEkranu = (cam.ScreenToWorldPoint(new Vector3(0,screenHeight,0)) 
				                     -cam.ScreenToWorldPoint(new Vector3(0,0,0))).y;
			Vector3 buyPos = oryginalPos;
			buyPos.y -= screenHeight;
			obj.localPosition = buyPos;
		}
	}
}
