using UnityEngine;

/// <summary>
/// A ball or pickup lying on a path node (a child of the BallsParent layer, named with its grid
/// id), or the shoe bonus that stands in for the last ball. Eating shrinks it away over one step
/// of the worm, starting from the head's progress through that step; a rewind grows it back the
/// same way.
/// </summary>
public class BallClass : MonoBehaviour
{
	/// <summary>
	/// One step of the worm in seconds at full speed (AnimationEvaluate's 0.15).
	/// </summary>
	private const float STEP_TIME = 0.15f;
	
	private int nodeId = -1;
	private bool isEnabled = true;
	private Vector3 fullScale;
	
	// 0 is whole and 1 eaten; shrinkSpeed is 1 while being eaten, -1 while growing back, 0 at rest.
	private float eaten;
	private float shrinkSpeed;
	
	private void Awake()
	{
		fullScale = transform.localScale;
	}
	
	/// <summary>
	/// ballOrigin is MovementManager's template ball; a ball keeps the look of its own prefab, so
	/// only the node is taken from here.
	/// </summary>
	public void Initialize(GameObject ballOrigin, int nodeId)
	{
		this.nodeId = nodeId;
	}
	
	public int NodeId {
		get {
			return nodeId;
		}
	}
	
	/// <summary>
	/// False once eaten. Setting it changes nothing on screen: MovementManager uses it for the
	/// hidden last ball while the shoe bonus is eaten in its place.
	/// </summary>
	public bool IsEnabled {
		get {
			return isEnabled;
		}
		set {
			isEnabled = value;
		}
	}
	
	/// <summary>
	/// Not eaten yet and still in the level; an hourglass taken in an earlier play is switched off
	/// (MovementManager.LookForTakenPowerUps). A hidden ball can still be eaten, as the last ball is
	/// while the shoe shows in its place.
	/// </summary>
	public bool CanEat {
		get {
			return isEnabled && gameObject.activeSelf;
		}
	}
	
	/// <summary>
	/// Eaten by the head: shrinks from the head's progress normalizedDelta to nothing at the end of
	/// the step.
	/// </summary>
	public void Eat(float normalizedDelta)
	{
		isEnabled = false;
		eaten = Mathf.Clamp01(normalizedDelta);
		shrinkSpeed = 1f;
		ApplyScale();
	}
	
	/// <summary>
	/// Given back by a rewind (or shown, as the shoe bonus): visible again and growing from the
	/// head's progress normalizedDelta, which runs back to 0 over the rewound step.
	/// </summary>
	public void Enable(float normalizedDelta)
	{
		isEnabled = true;
		SetVisible(true);
		eaten = Mathf.Clamp01(normalizedDelta);
		shrinkSpeed = -1f;
		ApplyScale();
	}
	
	public void SetVisible(bool visible)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++) {
			renderers[i].enabled = visible;
		}
	}
	
	/// <summary>
	/// Whole, visible and uneaten again for a restarted level.
	/// </summary>
	public void Restart()
	{
		isEnabled = true;
		eaten = 0f;
		shrinkSpeed = 0f;
		ApplyScale();
		SetVisible(true);
	}
	
	private void Update()
	{
		if (shrinkSpeed == 0f) {
			return;
		}
		
		eaten += shrinkSpeed * Time.deltaTime / STEP_TIME;
		if (eaten >= 1f || eaten <= 0f) {
			eaten = Mathf.Clamp01(eaten);
			shrinkSpeed = 0f;
		}
		ApplyScale();
	}
	
	private void ApplyScale()
	{
		transform.localScale = fullScale * (1f - eaten);
	}
}
