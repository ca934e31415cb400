/*
 * Flies a physics-driven plane in the XY plane: each frame Update eases engine_speed toward
 * max_speed, pushes the rigidbody along the heading in angle and turns pivot_z to match.
 * TurnRight, TurnLeft and FlyStraight ease turn, the bank shown on pivot_xy, and then TurnCalc
 * bends angle by turn and speed. A collision pushes the plane away and starts rotate180, which
 * takes control, swings the heading and gives control back unless the game has finished. The
 * waypoint list is refilled from the scene in Start and GameInit, and its first entry is the
 * current target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AirPlane : MonoBehaviour {	
	
	public enum Portret
	{
		Milie,
		Grasshoper,
		Coock,
		Snail
	}
	
	public Portret miniMi ;
	public string planeName ;
	public Transform pivot_z ;
	public Transform pivot_xy ;
	
	public float turn;
	public float dive ;
	public float angle;
	
	public float engine_speed =0.02f ;
	public float accel = 0.5f;
	public float max_speed = 0.4f;
	public float turn_speed =0.06f;
	
	public SoundPlayer crashPlayer ;
	public SoundPlayer enginePlayer ;
	public Object crashSparcle;
	
	//////////
	
	protected const float check_point_size = 1f;
	protected bool _controlable = false ;
	/// <summary>
	/// Scale for sensetivity: at 60 frames per second, deltaTime*63 is about 1.05, so the lerp
	/// rates below stay near their nominal per-frame values.
	/// </summary>
	protected float sen = 63f;
	
	//w Starcie pobierana rotacja samolotu i predkosc poczatkowa
	float initAngle ,initEngineSpeed ;
	Vector3 initPosition ;
	
	protected List<Waypoint> waypoints = new List<Waypoint>();
	
	protected virtual void Start()
	{
		// GameInit resets to the values captured here, so Start must run before the first
		// GameInit.
		initPosition = transform.position ;
		initEngineSpeed = engine_speed ;
		initAngle = angle;
		AssignWaypoints();
	}
	
	public virtual void GameInit()
	{
		turn = 0;
		
		StopCoroutine("rotate180") ;
		// Random.Range on ints excludes 100, so the engine sound starts after 0 to 0.99 seconds.
		Invoke("EngineDelay",Random.Range(0,100)*0.01f) ;
		enginePlayer.audioSource.pitch = 0.6f ;
		engine_speed = initEngineSpeed ;
		angle = initAngle ;
		transform.position = initPosition ;
		pivot_z.eulerAngles = Vector3.zero;
		pivot_xy.eulerAngles = Vector3.zero;
		rigidbody.velocity = Vector3.zero ;
		transform.eulerAngles = Vector3.zero;
		AssignWaypoints() ;
		controlable = false ;
	}
	
	//wrzuca czekpointy do samolotu
	void AssignWaypoints()
	{
		// Being its own list, it can shrink without touching MiniGameBase.instance.waypoints,
		// which must already be set.
		waypoints.Clear() ;
		//czyszczenie listy
		for(int i=0 ;i<MiniGameBase.instance.waypoints.Length; i++)
		{
			waypoints.Add(MiniGameBase.instance.waypoints[i]);
		}
	}
	
	void EngineDelay()
	{
		enginePlayer.Play();
	}
	
	//funkcja sprawdza czy plaer moze sterowac
	public bool controlable
	{
		set
		{
			_controlable = value ;
		}
		
		get
		{
			return _controlable ;
		}
	}
	
	public Waypoint GetCurrentWaypoint()
	{
		if( waypoints.Count > 0 ) return waypoints[0] ;
		else return null;
	}
	
	//liczba punktow ktore trzeba jeszcze przejsc
	public int WaypointsLeft
	{
		get
		{
			return waypoints.Count ;
		}
	}
	
	protected virtual void Update()
	{
		if( MiniSceneManager.Instance.IsPlayingTutorial || MiniSceneManager.Instance.IsPlayingIntro ) return ;
		
		// Closes a share of the gap each frame: from 0.02 toward 0.4 with accel 0.5 at 60 fps, the
		// first frame adds about 0.0032.
		engine_speed = Mathf.Lerp(engine_speed,max_speed,accel*(Time.deltaTime)) ;
		// Pitch rises with speed and drops with bank: full speed at turn 55 gives 0.5 + 1 - 0.275
		// = 1.225.
		enginePlayer.audioSource.pitch = 0.5f + engine_speed / max_speed - Mathf.Abs(turn)/200 ;
		
		float cRad = Mathf.Deg2Rad * angle;
		// Heading 0 pushes along +Y and positive angles lean toward +X; deltaTime*60 makes one 60
		// fps frame the unit of force.
		rigidbody.AddForce(new Vector3(Mathf.Sin(cRad)*engine_speed*30
									  ,Mathf.Cos(cRad)*engine_speed*30
									  ,0)*Time.deltaTime*60 ); 
		
		pivot_z.eulerAngles = new Vector3 (0f,0f, -angle);
		PenaltyWaypoints();
		ForceStraightFly();
	}
	
	//sprawdza czy samolot przeleciał wszstkie checkpunkty i jeśeli tak trzeba sprowadzic go do lotu prostego.
	//działa na czym wirtualnym, dlateo jest virtual
	protected virtual void ForceStraightFly()
	{
		if(waypoints.Count == 0)
		{
			NoFlip(0.1f) ;
			TurnCalc();
		}
	}
	
	//wirtualna funkcja dla kar i wymuszen, używana przy komputarach
	protected virtual void PenaltyWaypoints()
	{
		
	}
	
	//wirtualna funkcja liczaca roznego typu zmiany kąta smoleotu
	protected virtual void TurnCalc()
	{
		// Positive turn lowers angle: speed 0.4, turn_speed 0.06, turn 55 and sensetivity 1.05
		// change the heading by about 1.39 degrees per frame.
		angle = angle - engine_speed * turn_speed * turn * sensetivity;
	}
	

	/// <summary>
	/// Player input cancels a running bounce swing; f scales the easing rate and t is the bank
	/// target.
	/// </summary>
	protected void TurnRight( float f = 1, float t = 55)
	{
		if(_controlable == false) return ;
		StopCoroutine("rotate180") ;
		FlipRight(0.05f * f, t);
		TurnCalc();
	}
	
	protected void TurnLeft( float f = 1, float t = 55 )
	{
		if(_controlable == false) return ;
		StopCoroutine("rotate180") ;
		FlipLeft(0.05f * f, t);
		TurnCalc();
	}
	
	protected void FlyStraight()
	{
		if(_controlable == false) return ;
		NoFlip(0.1f);
		TurnCalc();
	}

	
	protected virtual void OnCollisionEnter( Collision collision )
	{
		Vector3 delta_pos = (collision.gameObject.transform.position - rigidbody.position).normalized;
		delta_pos = ((delta_pos - collision.relativeVelocity)/2 );
		
		// A weak average under 1.2 is replaced by a push of 60 along the contact direction, so
		// slow touches still separate.
		if( Vector3.Distance(delta_pos,Vector3.zero) < 1.2 ) {
			delta_pos = (collision.gameObject.transform.position - rigidbody.position).normalized * 60;
		}
		
		rigidbody.AddForce( - delta_pos );
		
		bounceStruct p ;
		// Grows toward 1 with impact speed: relative speed 2 gives 0.5, speed 10 gives 0.9; below
		// speed 1 it is negative.
		p.addpower = 1 - 1 / Vector3.Distance(collision.relativeVelocity, Vector3.zero) ;
		p.delta = delta_pos ;
		StopCoroutine("rotate180");
		StartCoroutine("rotate180",p);
		
		// Above 0.5 the engine slows, e.g. addpower 0.9 leaves max_speed*0.6.
		if( p.addpower > 0.1f ) {
			Object efect = Instantiate(crashSparcle,collision.contacts[0].point,Quaternion.identity);
			crashPlayer.customVolume = p.addpower ;		
			crashPlayer.Play() ;
			
			if( p.addpower > 0.5f ) {
				engine_speed = max_speed*(1-(p.addpower - 0.5f));
			}
		}
	}
	

	/// <summary>
	/// Carries strength and push direction into rotate180, since StartCoroutine by name takes one
	/// argument.
	/// </summary>
	private struct bounceStruct
	{
		public float addpower ;
		public Vector3 delta ;
	};
	
	//Coroutina obsługuje skrecanie w przypadku byunca popychanego
	IEnumerator rotate180(bounceStruct p)
	{
		_controlable = false ;
		float power = p.addpower ;
		// Heading along -p.delta in the same zero-on-+Y convention as Update; p.delta along +X
		// gives 270.
		float destAngle = Mathf.Atan2(-p.delta.y,p.delta.x)*180/Mathf.PI+270 ;
		float cureAngle = angle ;
		
		while( power > 0.1f )
		{
			// t starts at 0 and grows as power decays, so weak hits turn the plane only part of
			// the way.
			angle = Mathf.LerpAngle(cureAngle,destAngle,p.addpower-power) ;
			
			if( power > p.addpower * 0.5f ) {
				// Wraps the difference into -180..180, e.g. 350 becomes -10, so the bank follows
				// the shorter turn.
				float deltaAngle = Mathf.Repeat((destAngle-angle),360);
				if(deltaAngle > 180) deltaAngle -= 360 ;
				
				if(deltaAngle > 1) FlipRight(0.05f);			
				if(deltaAngle < -1) FlipLeft(0.05f);
				
			} else {
				NoFlip(0.05f);
				if(!MiniGameBase.instance.gameFinished) _controlable = true ;
			}
			
			// Decays roughly exponentially: from 0.9, power falls under 0.1 after about 1.1
			// seconds.
			power = Mathf.Lerp(power,0,Time.deltaTime*2f);
				yield return 0 ;
		}
		
		
		// Also reached when the loop never ran, so weak hits still return control.
		if(!MiniGameBase.instance.gameFinished) _controlable = true ;
	}
	
	
	//sterwonai lotem
	protected void FlipRight( float d , float to = 55)
	{
		if(to > 55)	 to = 55 ;
		turn = Mathf.Lerp(turn, -to, d * sensetivity);
		Vector3 aEul = pivot_xy.transform.localEulerAngles;
		aEul.y = turn;
		pivot_xy.transform.localEulerAngles = aEul;
	}
	
	protected void FlipLeft( float d , float to = 55)
	{
		if(to > 55)	 to = 55 ;
		turn = Mathf.Lerp(turn, to, d * sensetivity);
		Vector3 aEul = pivot_xy.transform.localEulerAngles;
		aEul.y = turn;
		pivot_xy.transform.localEulerAngles = aEul;
	}
	
	protected void NoFlip(float d)
	{
		turn = Mathf.Lerp(turn, 0, d * sensetivity);
		Vector3 aEul = pivot_xy.transform.localEulerAngles;
		aEul.y = turn;
		pivot_xy.transform.localEulerAngles = aEul;
	}
	
	/// <summary>
	/// Used by the bank lerps and TurnCalc to keep their rates close to frame-rate independent.
	/// </summary>
	protected float sensetivity{
		get
		{
		return Time.deltaTime*sen ;
		}
	}
}
