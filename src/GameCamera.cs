/*
 * Keeps an orthographic camera following a target transform and drives a BackgroundMove from the
 * camera position. Awake picks the nearest supported aspect ratio and sets the edge offset limits
 * from it. Initialize must then run to create the background, before SetFollowTarget snaps the
 * camera onto the target. After that, Update smooths the camera toward the target and animates
 * zoom using real time, and skips both while the game state is Pause or ItemSelect. While zoomed
 * out, the target position is shifted near the path boundaries so the view stays inside them.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
    
    private Transform followTarget;
    private Transform followRotate;
    public Camera cam;
	public float orthoSize=32;
	public float orthoZoomSpeed=1;
	
	public enum CameraAspect{
		ASPECT_16_9,
		ASPECT_16_96,
		ASPECT_16_10,
		ASPECT_4_3,
		ASPECT_3_2,
	}
	
	/// <summary>
	/// Reference width/height ratios scanned by DetectAspectRatio. Every entry is compared, so
	/// their order matters only for ties.
	/// </summary>
	private static AspectInfo[] _aspects = new AspectInfo[]
	{
        new AspectInfo() { aspect = 1.3333334f, e_aspect = CameraAspect.ASPECT_4_3 },
        new AspectInfo() { aspect = 1.5f, e_aspect = CameraAspect.ASPECT_3_2 },
        new AspectInfo() { aspect = 1.6f, e_aspect = CameraAspect.ASPECT_16_10 },
        new AspectInfo() { aspect = 1.7777778f, e_aspect = CameraAspect.ASPECT_16_9 },
        new AspectInfo() { aspect = 1.6666666f, e_aspect = CameraAspect.ASPECT_16_96 }
	};
	
	class AspectInfo {
		internal CameraAspect e_aspect;
		internal float aspect;
	} 

	private Vector3 targetPosition;
	private BackgroundMove background;
    public BackgroundMove Background {
        get { return background; }
    }

	public CameraShake cameraShake;

	public CameraAspect currAspect;
	/// <summary>
	/// Picks the entry whose ratio is closest to cam.aspect. For example, aspect 1.7 is 0.033 from
	/// 1.6666666 and 0.078 from 1.7777778, so the result is ASPECT_16_96. Because the comparison is
	/// a strict less-than, a tie keeps the earlier entry.
	/// </summary>
	private void DetectAspectRatio()
	{
		int currAspectId = 0;
		float currAspectValue = cam.aspect;
		float currAspectDiff = Mathf.Abs(currAspectValue - _aspects[0].aspect);	

		for (int i = 1; i < _aspects.Length; i++)
		{
			float diff = Mathf.Abs(currAspectValue - _aspects[i].aspect);
			if (diff < currAspectDiff)
			{
				currAspectDiff = diff;
				currAspectId = i;
			}
		}
        currAspect = _aspects[currAspectId].e_aspect;
		
		if(DebugType.Instantiate)
			Debug.Log(string.Format("Current aspect id {0}, value {1}",currAspectId, currAspect)); 
	}
	private float offsetLimitX=90;
	private float offsetLimitZ=80;
	
	/// <summary>
	/// Needs currAspect to be set first, which is why Awake calls DetectAspectRatio before this.
	/// Each supported aspect overwrites the 90/80 defaults, and wider ratios get a larger X limit
	/// (76 up to 106).
	/// </summary>
	private void SetOffsetLimits(){
		offsetLimitX=90;
		offsetLimitZ=80;
        if (currAspect == CameraAspect.ASPECT_4_3)
		{
			offsetLimitX=76;offsetLimitZ=76;
		}
        if (currAspect == CameraAspect.ASPECT_3_2)
		{
            offsetLimitX = 90;
            offsetLimitZ=76;
		}
        if (currAspect == CameraAspect.ASPECT_16_10)
		{
            offsetLimitX = 96;
            offsetLimitZ = 76;
		}
        if (currAspect == CameraAspect.ASPECT_16_96)
		{
			offsetLimitX=100;
            offsetLimitZ=76;
		}
        if (currAspect == CameraAspect.ASPECT_16_9)
		{
			offsetLimitX=106;
            offsetLimitZ=76;
		}
	}
	
	/// <summary>
	/// Adds a component by type name and sets it up through SendMessage. SendMessage calls the
	/// named method on every MonoBehaviour of the camera's GameObject.
	/// </summary>
	private void AddBloom(){
        MonoBehaviour bloom = (MonoBehaviour)cam.gameObject.AddComponent("Bloom");
        bloom.SendMessage("SetIntensity", 1.5f);
        bloom.SendMessage("SetThreshhold", 0.6f);
        bloom.SendMessage("SetBlurIterations", 4);
        bloom.SendMessage("SetBlurSample", 2.2);
    }

	private void AddAntialiasing(){
		cam.gameObject.AddComponent("Bloom");
		cam.gameObject.AddComponent("AntialiasingAsPostEffect");	
	}
	
	public float smoothTime = 1.0f;
    public float maxSpeed = 60f;

	// Use this for initialization
	void Awake()
	{	
		DetectAspectRatio();
		SetOffsetLimits();
	}
	
	/// <summary>
	/// Loads the background prefab for the current chapter from Resources and hands it this camera
	/// and the size.
	/// </summary>
	private void InstantiateBackground ( Vector2 size)
	{
        GameObject copy = Instantiate(Resources.Load(string.Format("Prefabs/Background/Background_{0}", SceneManager.Instance.chapterId)) as GameObject) as GameObject;
		background = copy.GetComponent<BackgroundMove>();
		background.Initialize(this,size);
	}

	private void Update()
	{
		// Timestamps advance only while there is a target. After a gap with no target, the first
		// MyDelta covers the whole gap.
		if(followTarget!=null){	
			lastTime=timeNow; 
			timeNow=Time.realtimeSinceStartup;
				if(GameUI.Instance.GameState!=GameState.Pause&&GameUI.Instance.GameState!=GameState.ItemSelect){
					AnimateCamera();			
				}
		}
	}

	private float prevZoomOut;

	/// <summary>
	/// Does nothing when cam is unassigned, and then no background exists for the methods that
	/// later call it.
	/// </summary>
	public void Initialize( Vector2 size){
		if(cam!=null){
			cam.orthographicSize=orthoSize;
			InstantiateBackground(size);
			prevZoomOut=32f;
		}
	}

	/// <summary>
	/// Calls SetCamera, which uses the background, so Initialize must have run first.
	/// </summary>
	public void SetFollowTarget( Transform target, Transform rotate){
		followTarget=target;
		followRotate=rotate;
		SetCamera();


	}

	private Vector3 curVel;
    public Vector3 offset = new Vector3(0, 0, 0);
    private ZoomState zoomState=ZoomState.None;

    public enum ZoomState {
        None,
        ZoomIn,
        ZoomOut
    }
	
	/// <summary>
	/// Setting zoomState to None stops UpdateZoom from overwriting this size on the next frame.
	/// </summary>
	public void SetOrthoSize(float size)
	{
        zoomState = ZoomState.None;
		cam.orthographicSize=size;
	}

	private float zoomTime=0;
	private float startZoomValue;
	public float zoomOutValue;
	public bool pauseZooming=false;
	
	public ZoomState ZoomStateValue{
		get{ return zoomState; }
	}

    public bool isZoomedOut = false;

	/// <summary>
	/// A request below 40 is ignored while already zoomed out. A value above 40 (40 itself does not
	/// count) marks the camera as zoomed out, which turns on boundary shifting in AnimateCamera.
	/// </summary>
	public void ZoomOut(float outValue = 36) {
        if (outValue < 40 && isZoomedOut) {
            return;
        }

		// When pauseZooming is set, the zoom restarts even if a zoom-out is already running.
		if (zoomState != ZoomState.ZoomOut || pauseZooming) {

            if  (outValue > 40) {
                isZoomedOut = true;
            } else {
                isZoomedOut = false;
            }
			
				// Remembers the size to return to. With pauseZooming set it falls back to 32
				// instead of the current size.
				if(!pauseZooming){
					prevZoomOut=cam.orthographicSize; 
				}else{
					prevZoomOut=32f;
				}
				
				zoomState = ZoomState.ZoomOut;
	            startZoomValue = cam.orthographicSize;
	            zoomTime = 0;
	            zoomOutValue = outValue;
			
			background.ZoomOut();
        }
    }

	private float zoomInValue;
    /// <summary>
    /// Zooms back to 32, or to prevZoomOut when pauseZooming is set. It also resets orthoZoomSpeed
    /// to 1, while ZoomOut keeps whatever speed is set.
    /// </summary>
    public void ZoomIn() {
        if (zoomState != ZoomState.ZoomIn || pauseZooming) {
			orthoZoomSpeed=1f;
            zoomState = ZoomState.ZoomIn;
            startZoomValue = cam.orthographicSize;
            zoomTime = 0;
            zoomOutValue = 0;
			zoomInValue=32f;
			if(pauseZooming){
				zoomInValue=prevZoomOut;
			}
			background.ZoomIn();
        }
    }
	
	private float orthoVel;
	
	public Vector3 TargetPosition{
		get{
			return targetPosition;
		}
	}

	/// <summary>
	/// Path bounds are scaled by 10 on x and by -14.14 on z to compare them with the target's world
	/// position. The result is a shift between 0 and the offset limit that keeps the view away from
	/// the edges.
	/// </summary>
	private void CalculateTargetPosition(){
	
			float minPosX = SceneManager.Instance.RobalPath.min_x;
			float maxPosX = SceneManager.Instance.RobalPath.max_x;
			
			float minPosZ = SceneManager.Instance.RobalPath.min_y;
			float maxPosZ = SceneManager.Instance.RobalPath.max_y;
			
			float offsetX=offsetLimitX;
			float offsetZ=offsetLimitZ;

			
			float shiftX;
			// An axis is shifted only when the path spans at least 9 cells along it.
			if(Mathf.Abs(maxPosX-minPosX+1)>=9){
				shiftX=0;
				//pengembalian offset ke posisi semula setelah berada di ujung boundary
				if(followTarget.position.x<=minPosX*10+46){
					shiftX=Mathf.Clamp(10f+offsetX+minPosX*10 - followTarget.position.x,0,offsetX);
				}else if(followTarget.position.x>=maxPosX*10-36){
					shiftX=-Mathf.Clamp(followTarget.position.x - maxPosX*10 + offsetX,0,offsetX);
				}
			}else{ shiftX=0; }

			float shiftZ;
			if(Mathf.Abs(maxPosZ-minPosZ+1)>=9){
				shiftZ=0;
				// Example with minPosZ 0, limit 76 and target z -20: -20 >= -64.63, so shiftZ =
				// -Clamp(10+76+0-20, 0, 76) = -66.
				if(followTarget.position.z>=-(minPosZ*14.14f)-64.63f){
					shiftZ=-Mathf.Clamp(10f+offsetZ+minPosZ*14.14f+followTarget.position.z,0,offsetZ);
				}
				else if(followTarget.position.z<=-(maxPosZ*14.14f)+50.49f){
					shiftZ=Mathf.Clamp(Mathf.Abs(followTarget.position.z) - maxPosZ*14.14f+offsetZ -5,0,offsetZ);
				}
			}else{ shiftZ=0; }
			
			
	        targetPosition = followTarget.position + followRotate.localRotation * offset+ new Vector3(shiftX, 0, shiftZ);
	
		
	}

	/// <summary>
	/// Boundary shifting applies only while zoomed out and not zooming back in. Otherwise the
	/// camera follows target plus rotated offset.
	/// </summary>
	private void AnimateCamera(){
		
		if (isZoomedOut && zoomState != ZoomState.ZoomIn) {
                CalculateTargetPosition();
        } else {
			targetPosition = followTarget.position + followRotate.localRotation * offset;
        }
		
		// The camera moves, and the background with it, only when x or z differs from the target
		// by more than 0.01.
		if((Mathf.Abs(targetPosition.x-transform.localPosition.x)>0.01)||(Mathf.Abs(targetPosition.z-transform.localPosition.z)>0.01)){
			// Uses the real-time MyDelta instead of Time.deltaTime, so smoothing is not affected
			// by Time.timeScale.
			targetPosition = Vector3.SmoothDamp (transform.position, targetPosition, ref curVel, smoothTime, maxSpeed, MyDelta);
			transform.position = targetPosition;//camera shake belum aktif
			background.MoveBackground(transform.position);
		}

		if(zoomState!=ZoomState.None){
			UpdateZoom();
		}
	}
	
	float lastTime;
	float timeNow;
	
	/// <summary>
	/// Real seconds between the last two Update calls that had a target.
	/// </summary>
	float MyDelta
	{
		get
		{ 
			return (timeNow - lastTime); 
		}
	}
	
	/// <summary>
	/// Moves the orthographic size along a SmoothStep curve from startZoomValue to the chosen
	/// target as zoomTime goes from 0 to 1.
	/// </summary>
	private void UpdateZoom()
    {
		if(GameUI.Instance.GameState==GameState.Pause || GameUI.Instance.GameState==GameState.ItemSelect){
			return;
		}
		
		// At speed 1 a zoom takes one real second. For example, halfway through, 32 to 36 gives
		// 34.
		zoomTime += MyDelta*orthoZoomSpeed;
		
		if (zoomState == ZoomState.ZoomIn ) {
			cam.orthographicSize=Mathf.SmoothStep(startZoomValue, zoomInValue, zoomTime);
		}

		if (zoomState == ZoomState.ZoomOut ) {
			cam.orthographicSize=Mathf.SmoothStep(startZoomValue, zoomOutValue, zoomTime);
		}

        // When finished, the state is cleared. A completed zoom-in also clears isZoomedOut.
        if (zoomTime >= 1.0f)
        {
            if (zoomState == ZoomState.ZoomIn && isZoomedOut) {
                isZoomedOut = false;          
            }
            zoomTime = 1.0f;
            zoomState = ZoomState.None;
			
			// Game time is resumed only when a paused zoom ends with a size below 60.
			if(cam.orthographicSize<60){
				if(pauseZooming){
					GameUI.Instance.ResumeTime();
				}
			}
			pauseZooming=false;
        }
        
    }

	/// <summary>
	/// Places the camera on the target at once, resets size to 32, and clears zoom flags and
	/// SmoothDamp velocity so no earlier motion carries over.
	/// </summary>
	public void SetCamera(){
		targetPosition = followTarget.position + followRotate.localRotation * offset;
        transform.position = targetPosition;
        background.MoveBackground(transform.position);
		pauseZooming=false;
        isZoomedOut = false;
        cam.orthographicSize = 32f;
        zoomState = ZoomState.None;
        curVel = Vector3.zero;
    }

}
