/*
 * Runs the shared round flow of a mini game, reached through the static instance set in Start.
 * InitGame resets the player, clouds, particles and pivot and creates a paused four-second
 * countdown; Update unpauses it through TimeEvents, which shows the digits, calls OnStart near the
 * end and then switches to a count-up stopper for the race time. While playing, ground and shadow
 * texture offsets scroll with the player's movement, the shadow with added wind; in the tutorial
 * they scroll at a fixed rate. Winscene stops timing, takes control away and copies the time to
 * the result popup.
 */
using UnityEngine;

public class MiniGameBase : MonoBehaviour {
	public SpriteText countDown ;
	public SpriteText timeCounter ;
    /// <summary>
    /// MaxScore reads index 2, so at least three limits are required.
    /// </summary>
    public int[] star_limit;
    public Waypoint[] waypoints;
    public CameraShake cameraShaker;
	public GameObject ground ;
	public Transform pivot ;
    public PlayerBase player;
    Material groundMaterial, shadowMaterial;
    Vector2 grndSca, shadSca;
    /// <summary>
    /// Chosen once in Start, within -0.005..0.005 per axis, and added only to the shadow scroll.
    /// </summary>
    Vector2 windDir;
    [System.NonSerialized]
    public MiniStoper cdStoper,tStoper;
	float _speed, _angle;
	protected static MiniGameBase _instance;	
	protected bool _gameFinished = false ;
	
	public int MaxScore
    {
        get{
            return star_limit[2];
        }
    }
	
	public bool gameFinished {
		get {
			return _gameFinished ;
		}
	}
	
	public float speed{
		get {
			return _speed;
		}
	}
	
	public float angle{
		get {
			return _angle ;
		}
	}
	
    protected virtual void Start()
	{
		// All three subclasses call base.Start, so instance also points at them.
		_instance = this ;
        //add wind
        windDir = new Vector2(Random.Range(-0.005f,0.005f),Random.Range(-0.005f,0.005f));
	}
	
	void AddBloom()
	{
		MonoBehaviour bloom = (MonoBehaviour )cameraShaker.gameObject.AddComponent("Bloom");
		bloom.SendMessage("SetIntensity",1.5f);
		bloom.SendMessage("SetThreshhold",0.77f);
		bloom.SendMessage("SetBlurIterations",4);
		bloom.SendMessage("SetBlurSample",2.2);
	}

	void AddAntialiasing()
	{
		cameraShaker.gameObject.AddComponent("AntialiasingAsPostEffect");
	}

	protected virtual void Awake()
	{
		
	}
	
	//changes only in loops
	public virtual void InitGame()
	{
		_gameFinished = false ;
		// The scales are cached so offsets scroll in units matched to each material's tiling.
		groundMaterial = ground.renderer.materials[0] ;
    	shadowMaterial = ground.renderer.materials[1] ;
        grndSca = groundMaterial.mainTextureScale ;
        shadSca = shadowMaterial.mainTextureScale;
        
		pivot.localEulerAngles = new Vector3(0,0,0);
		
		// The old round's stoppers go before a fresh countdown from 4 seconds, paused until Update
		// first reaches TimeEvents.
		Destroy( cdStoper);
		Destroy( tStoper);
		cdStoper = ( MiniStoper ) gameObject.AddComponent("MiniStoper") ;
		cdStoper.Play(0,4,MiniStoper.CountDir.CountDown);
		cdStoper.Pause(true);
		MiniSceneManager.Instance.goCounter.gameObject.SetActive( true );
        MiniSceneManager.Instance.goCounter.Text = "3";
        timeCounter.Text = "00:00:00";
        player.GameInit();
		
		// FindObjectsOfTypeAll also finds inactive spawners, so their clouds are cleared too.
		CloudSpawner[] spawners = Resources.FindObjectsOfTypeAll(typeof(CloudSpawner)) as CloudSpawner[] ;
		for(int i=0;i<spawners.Length ;i++)
		{
			spawners[i].InitGame();
		}
		//czyszczenie starych wskaxnikow
		ParticleSystem[] psystems = FindObjectsOfType<ParticleSystem>() ;
		for(int i=0;i<psystems.Length;i++)
		{
			psystems[i].Clear();
		}
	}
	
	public static MiniGameBase instance
	{
		get 
		{
			return _instance ;
		}
	}

	void controlset()
	{
		MiniSceneManager.Instance.ShowPausePop();
		MiniSceneManager.Instance.pausePop.ShowOptions();
	}

	//sterowanie obrotem pętli
    protected virtual void Update()
    {
		#region obroty
		
		if( MiniSceneManager.Instance.IsPlayingIntro == false ) {
			
			if(MiniSceneManager.Instance.IsPlayingTutorial)
			{
				Vector2 offset = groundMaterial.mainTextureOffset ;
            	// Fixed drift of 0.01 tile per second, scaled by tiling.
            	offset.y += 0.01f * grndSca.y*Time.deltaTime;
            	groundMaterial.mainTextureOffset = offset;
            
            	offset = shadowMaterial.mainTextureOffset ;			
				offset.y += 0.01f * shadSca.y*Time.deltaTime;			
				offset.x += windDir.x*shadSca.x*Time.deltaTime;
            	offset.y += windDir.y*shadSca.y*Time.deltaTime;
				shadowMaterial.mainTextureOffset = offset ;
			}
			else{
            
            TimeEvents();

            _speed = player.engine_speed;
            _angle = player.angle;
            		
            
			// The pivot turns with the heading, opposite in sign to the player's pivot_z.
			pivot.localEulerAngles = new Vector3(0f,0f, angle);
            
			Vector2 offset = groundMaterial.mainTextureOffset ;
			float cRad = Mathf.Deg2Rad * player.angle;
            // Movement since lastPosition times 0.02 and tiling: 5 units along X with tiling 2
            // shifts the offset by 0.2.
            Vector2 delta = ((new Vector2(player.transform.position.x, player.transform.position.y) - player.lastPosition)*0.02f);
            offset.x += delta.x * grndSca.x;
            offset.y += delta.y * grndSca.y;

            groundMaterial.mainTextureOffset = offset;
            
            offset = shadowMaterial.mainTextureOffset ;
			cRad = Mathf.Deg2Rad * player.angle;
            delta = ((new Vector2(player.transform.position.x, player.transform.position.y) - player.lastPosition)*0.02f);
            offset.x += delta.x * shadSca.x;
            offset.y += delta.y * shadSca.y;
			offset.x += windDir.x*shadSca.x*Time.deltaTime;
            offset.y += windDir.y*shadSca.y*Time.deltaTime;
            shadowMaterial.mainTextureOffset = offset;
            
			}
		}
		#endregion obroty
    }
	
	/// <summary>
	/// TimeEvents calls this every frame while the countdown is between 0 and 1, so overrides must
	/// handle repeats.
	/// </summary>
	protected virtual void OnStart()
	{
		player.controlable = true;
	}
	
	void TimeEvents()
	{
		cdStoper.Pause( false );
		if( cdStoper != null) {
			
			// From 4, values above 1 show 3, 2, 1; between 0 and 1 the start text shows; at 0 or
			// below the counter hides and the countdown is destroyed.
			if( cdStoper.GetVal > 1 ) {
	            MiniSceneManager.Instance.goCounter.Text = cdStoper.GetSeconds.ToString();	
			}else if( cdStoper.GetVal > 0 ) {
	            MiniSceneManager.Instance.goCounter.localizedId = "M_Start";	
	            MiniSceneManager.Instance.goCounter.UpdateLocalizedString();	
				OnStart();
			}
			else
			{
				MiniSceneManager.Instance.goCounter.gameObject.SetActive(false);
				Destroy(cdStoper);
			}
		}
		else if(tStoper == null){
			tStoper = ( MiniStoper ) gameObject.AddComponent("MiniStoper") ;
			tStoper.Play(0,0,MiniStoper.CountDir.CountUp);
		}
		else{
			timeCounter.Text = tStoper.GetTimeExtendedString;
		}
	}
	
	public virtual void Winscene()
	{
		// tStoper exists only after the countdown ends, so Winscene relies on that order.
		tStoper.Stop();
		player.controlable = false ;
		_gameFinished = true ;
		MiniSceneManager.Instance.resultPop.timeValue.Text = timeCounter.Text;
	}
}
