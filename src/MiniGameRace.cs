/*
 * Runs the race mode: InitGame gathers the Ai planes among its children, resets them and restarts
 * CheckPlace, which once a second ranks every plane, player included, by remaining course and sets
 * the portrait frames in that order. OnStart releases the computers with the player, and Winscene
 * scores by podiumPlanes, raised through AddPlayerScore.
 */
using UnityEngine;
using System.Collections;
using System;
//sort plajner by distance 
public class MiniGameRace : MiniGameBase {
	
	protected static new MiniGameRace _instance ;
	Ai[] _computers ;
	public SpriteTex[] portrets ;
	int podiumPlanes = 0 ;
	
	//gets next empty place on podium
	protected int getNextPlaceOnPodium{
		get {
			return podiumPlanes;
		}
	}
	
	public Ai[] computers{
		get{
			return _computers ;
		}
	}
	
	public static new MiniGameRace instance {
		get{
			return _instance;
		}
	}
	
	protected override void Start () {
		base.Start () ;
		_instance = this;
	}

	public override void InitGame ()
	{
		base.InitGame () ;
		_computers = GetComponentsInChildren<Ai>() ;
		// Restarting lets the coroutine rebuild its plane array from the fresh _computers.
		StopCoroutine( "CheckPlace" );
		StartCoroutine( "CheckPlace" );
        for (int i = 0; i < _computers.Length; i++)
        {
            _computers[i].GameInit();
        }
		podiumPlanes = 0 ;
	}
	
	public override void Winscene ()
	{
		base.Winscene () ;		
		// podiumPlanes 0 gives MaxScore, 1 gives two thirds, 3 gives zero.
		MiniSceneManager.Instance.resultPop.CountResult((int)(( 1 - getNextPlaceOnPodium/3f) * MaxScore ));
	}
	
	//adds player score
	public void AddPlayerScore()
	{
		podiumPlanes++ ;
	}

	protected override void OnStart()
	{
		base.OnStart() ;
		for(int i=0; i< _computers.Length; i++)
		{
			_computers[i].controlable = true ;			
		}
	}
	
	void SortPlanes(ref AirPlane[] planes)
	{
		bool swapped = false ;
		for(int i=1 ; i<planes.Length;i++)
		{
			float distance1 = 0 ;
			float distance2 = 0;
			Waypoint p1 = planes[i].GetCurrentWaypoint() ;
			Waypoint p2 = planes[i-1].GetCurrentWaypoint() ;
			
			// Key is distance to the current waypoint plus 1000 per waypoint left; a plane with no
			// waypoints keeps key 0 and ranks first.
			if( p1 != null)
				distance1 = Vector3.Distance(planes[i].transform.position, p1.transform.position )+planes[i].WaypointsLeft*1000;
			if( p2 != null)
				distance2 = Vector3.Distance(planes[i-1].transform.position, p2.transform.position )+planes[i-1].WaypointsLeft*1000;
			if( distance1 < distance2 ) {
				AirPlane tmp = planes[i];
				planes[i] = planes[i-1];
				planes[i-1] = tmp ;
				swapped = true;
			}
		}
		
		// Bubble sort by recursion: passes repeat until one makes no swap, leaving the leader at
		// index 0; strict < keeps ties in place.
		if( swapped == true ) {
			SortPlanes( ref planes );
		}
	}
	
	IEnumerator CheckPlace()
	{
		// The array persists between passes, so each sort starts from the last order.
		AirPlane[] planes = new AirPlane[_computers.Length+1];
		_computers.CopyTo(planes,0);
		planes[planes.Length-1] = player;

		while(true)
		{
			SortPlanes( ref planes );
			
			for(int i=0;i<planes.Length;i++)
			{
				// Frame is the enum value plus one, and portrets needs an entry for every plane.
				portrets[i].ChangeFrame((int)planes[i].miniMi+1,true);
				portrets[i].ChangeFrame();
			}
			yield return new WaitForSeconds(1f);
		}

	}
}
