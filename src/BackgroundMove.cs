using UnityEngine;

/// <summary>
/// The level's background (prefab Prefabs/Background/Background_{chapterId}, made by GameCamera).
/// It travels with the camera so it always fills the view, slides its layers' textures a little
/// as the camera crosses the level (the far layers seem to move slower: parallax), and grows
/// with the camera's zoom-out.
/// </summary>
public class BackgroundMove : MonoBehaviour
{
	/// <summary>
	/// The layers' materials; ColorFade also sets their "_glow".
	/// </summary>
	public Material[] mats;
	/// <summary>
	/// Per layer in mats: how far its texture slides, in texture widths, from one side of the level
	/// to the other.
	/// </summary>
	public float[] parallax;
	
	private GameCamera gameCamera;
	private Vector2 size;
	
	private Vector3 startPosition;
	private Vector3 startScale;
	private Vector3 firstCameraPosition;
	private bool hasCameraPosition;
	private bool isZooming;
	
	public GameCamera GameCamera {
		get {
			return gameCamera;
		}
	}
	
	/// <summary>
	/// size is the level's size in world units (x across, y along the depth).
	/// </summary>
	public void Initialize(GameCamera gameCamera, Vector2 size)
	{
		this.gameCamera = gameCamera;
		this.size = size;
		
		startPosition = transform.position;
		startScale = transform.localScale;
	}
	
	public void MoveBackground(Vector3 cameraPosition)
	{
		// The first position the camera reports is where the background was made for.
		if (!hasCameraPosition) {
			firstCameraPosition = cameraPosition;
			hasCameraPosition = true;
		}
		
		transform.position = startPosition + (cameraPosition - firstCameraPosition);
		
		for (int i = 0; i < mats.Length; i++) {
			mats[i].mainTextureOffset = new Vector2(cameraPosition.x / size.x * parallax[i], -cameraPosition.z / size.y * parallax[i]);
		}
	}
	
	/// <summary>
	/// Both follow the camera's size until its zoom ends.
	/// </summary>
	public void ZoomOut()
	{
		isZooming = true;
	}
	
	public void ZoomIn()
	{
		isZooming = true;
	}
	
	/// <summary>
	/// Runs after GameCamera has changed the size for the frame; the background keeps the scale
	/// it has at the camera's normal size (GameCamera.orthoSize) times the zoom.
	/// </summary>
	private void LateUpdate()
	{
		if (!isZooming) {
			return;
		}
		
		transform.localScale = startScale * (gameCamera.cam.orthographicSize / gameCamera.orthoSize);
		
		if (gameCamera.ZoomStateValue == GameCamera.ZoomState.None) {
			isZooming = false;
		}
	}
}
