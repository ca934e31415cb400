/*
 * A drag slider whose value runs from 0 at leftLimit to 1 at rightLimit. The handle's x follows
 * the pointer, and its y is interpolated along the slope between the two limits. Moved is raised
 * with the value on every drag and on SetValue. Init positions the handle without raising Moved or
 * marking it moved. The lower part swaps each renderer to a focus material that keeps the original
 * texture, and the focus state scales the sprite up by 15%.
 */
using UnityEngine;
using System;

[Serializable]
public class UI_Slider : MonoBehaviour 
{
    /// <summary>
    /// Receives the slider value, 0 at the left limit and 1 at the right.
    /// </summary>
    public SliderMovedEventHandler Moved;

	public Transform leftLimit;
	public Transform rightLimit;
	public BroadcastCollider handleCollider;
	public Transform handle;
	
	float limitSpanX;
	/// <summary>
	/// False after Init; true after any drag or SetValue.
	/// </summary>
	public bool wasMoved = false;
	
	float handleY;

	float movedValue;
	
	float handleValue
	{
		get
		{
		// Handle position as a fraction of the x span, using limitSpanX, the x distance between the limits.
		// Example: span 4, handle 1 past left gives 0.25.
		return (handle.position.x-leftLimit.position.x) * (1/limitSpanX);
		}
	}
	
	/// <summary>
	/// On equal heights upperLimit returns rightLimit, while lowerLimit below returns leftLimit.
	/// </summary>
	private Transform upperLimit
	{
		get {
			return leftLimit.position.y > rightLimit.position.y ? leftLimit : rightLimit;
		}
	}
	
	private bool isLeftUp
	{
		get {
			// True only when the left limit is strictly higher, which flips the y interpolation.
			return (leftLimit == upperLimit && (leftLimit.position.y != rightLimit.position.y));
		}
	}
	
	private Transform lowerLimit
	{
		get {
			return leftLimit.position.y <= rightLimit.position.y ? leftLimit : rightLimit;
		}
	}
	
	private bool difY
	{
		get {
			return (leftLimit.position.y != rightLimit.position.y);
		}
	}
	
	// Use this for initialization
	protected void Start () 
	{
		// The handle collider's drag events and its drag-phase input both route to
		// HandleVolumeDrag.
		handleCollider.DragInput += HandleVolumeDrag;
		handleCollider.Input += HandleButtonInput;
		// limitSpanX is recomputed in Init and SetValue because the limits may have moved since Start.
		limitSpanX = rightLimit.position.x - leftLimit.position.x;
	}
	
	public void Init(float value)
	{
		limitSpanX = rightLimit.position.x - leftLimit.position.x;
		
		// With left x -2, right x 2 and value 0.5, the span is 4 and the handle x is 0.
		float handleX = (value*limitSpanX) + leftLimit.position.x;
		
		// With the left limit at y 2 and the right at y 0, isLeftUp holds, so value 0.25 gives y =
		// 0 + 0.75 × 2 = 1.5.
		handleY = lowerLimit.position.y + (isLeftUp ? 1-value : value) *  (upperLimit.position.y-lowerLimit.position.y);
		
		// The handle is placed two units lower in z than its collider.
		handle.position = new Vector3(handleX, handleY, handleCollider.transform.position.z - 2);
		
		wasMoved = false;
		
		analogVal = value;
	}
	
	protected virtual void HandleButtonInput( InputPhase input, BroadcastCollider broadcastCollider )
	{
		if( input == InputPhase.InputPhaseDrag )
		{
				HandleVolumeDrag( Camera.main.ScreenToWorldPoint(Input.mousePosition) );
		}
	}
	
	protected void HandleVolumeDrag(Vector3 v)
	{
		Vector3 pos = Vector3.zero;
		
		if (v.x < rightLimit.position.x)
		{
			if (v.x > leftLimit.position.x)
			{
				// Uses the handle's previous position for handleValue, so the y is recomputed after the
				// move to match the new x.
				handleY = lowerLimit.position.y + (isLeftUp ? 1-handleValue : handleValue) * (upperLimit.position.y-lowerLimit.position.y);				
				
				pos = new Vector3(v.x, handleY, handleCollider.transform.position.z - 2);
				
				this.handle.position = pos;
				
				handleY = lowerLimit.position.y  + (isLeftUp ? 1-handleValue : handleValue) * (upperLimit.position.y-lowerLimit.position.y);
				
				pos = new Vector3(v.x, handleY, handleCollider.transform.position.z - 2);
				
				movedValue = handleValue;
			}
		}
		
		// Past either limit the handle snaps onto that limit's point and the value becomes exactly
		// 1 or 0.
		if (v.x > rightLimit.position.x)
		{
			pos = new Vector3(rightLimit.position.x, rightLimit.position.y, handleCollider.transform.position.z - 2);
		
			movedValue = 1;
		}
		else if (v.x < leftLimit.position.x)
		{
			pos = new Vector3(leftLimit.position.x, leftLimit.position.y, handleCollider.transform.position.z - 2);
				
			movedValue = 0;
		}
		
				
		this.handle.position = pos;
		
		// The handle's local y is then forced to 0, so its final height follows its parent rather
		// than the computed handleY.
		this.handle.localPosition = new Vector3(this.handle.localPosition.x, 0, this.handle.localPosition.z);
				
		// movedValue keeps its last value when the pointer lies exactly on a limit.
		if ( Moved != null )
			Moved( movedValue );
		
		wasMoved = true;
	}
	
	/// <summary>
	/// Works like Init but also raises Moved and sets wasMoved. The value is not clamped, so 1.5
	/// places the handle beyond the right limit.
	/// </summary>
	public void SetValue(float value)
	{
		limitSpanX = rightLimit.position.x - leftLimit.position.x;
		
		float handleX = (value*limitSpanX) + leftLimit.position.x;
		
		handleY = lowerLimit.position.y + (isLeftUp ? 1-value : value) *  (upperLimit.position.y-lowerLimit.position.y);
		
		handle.position = new Vector3(handleX, handleY, handleCollider.transform.position.z - 2);
		
		if ( Moved != null )
			Moved( value );
		
		wasMoved = true;
	}
	
	
	//AFTER FOCUS STAR
	public Transform spriteObj;	
	
	public Material[] focusMaterial;
	
	public Renderer[] spriteRenderer;
	
	/// <summary>
	/// Starts empty, so the first FocusOn or FocusOff sees a length mismatch and calls Initialize.
	/// </summary>
	protected Material[] normalMaterial = new Material[0];
	
	
	protected bool isFocused = false;
	
	protected float initScale = 0;
	
	protected float lerpTime = 0;
	
	protected float analogVal = 0;
	
	void Initialize ()
	{
		lerpTime = 0;
		
		// The scale at first focus use becomes the base for the focus scaling.
		initScale = spriteObj.localScale.x;
		
		normalMaterial = new Material[spriteRenderer.Length];
		
		// Renderer.material returns each renderer's own instance, and that instance is kept for
		// FocusOff to restore.
		for (int i=0; i<spriteRenderer.Length; i++)
			normalMaterial[i] = spriteRenderer[i].material;
	}
	
	public virtual void FocusOn ()
	{
		if (normalMaterial.Length != spriteRenderer.Length)
			Initialize ();
		
		isFocused = true;

		
		for (int i=0; i<spriteRenderer.Length; i++)
		{
			// focusMaterial is indexed in parallel with spriteRenderer and needs at least as many
			// entries. Each focus material takes the original texture.
			spriteRenderer[i].material = focusMaterial[i];
			spriteRenderer[i].material.mainTexture = normalMaterial[i].mainTexture;
		}
	}
	
	public virtual void FocusOff ()
	{
		if (normalMaterial.Length != spriteRenderer.Length)
			Initialize ();

		isFocused = false;

		for (int i=0; i<spriteRenderer.Length; i++)
		{
			spriteRenderer[i].material = normalMaterial[i];
		}
	}
	
	public virtual void FocusOffState ()
	{
		FocusOff ();
		
		lerpTime = 0;
		SetScale (initScale);
	}
	
	public virtual void FocusOnState ()
	{
		FocusOn ();
		
		lerpTime = 1;
		
		// Focused scale is 15% larger: an initScale of 2 becomes 2.3.
		SetScale (initScale*1.15f);
	}
	
	//EXTENDED BEHAVIOUR
	
	protected virtual void Update ()
	{
	}
	
	protected void SetScale (float scale)
	{		
		spriteObj.localScale = new Vector3(scale,scale,scale);
	}
}
