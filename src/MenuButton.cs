/*
 * Implements a menu button that swaps each sprite renderer to a focus material while focused and
 * scales its sprite between initScale and 1.1 times that. Initialize stores the base scale and the
 * current materials as the normal ones, and focusMaterial needs at least as many entries as
 * spriteRenderer. FocusOnState and FocusOffState snap to a state, while Update eases the scale
 * over about an eighth of a second.
 */
using UnityEngine;

public class MenuButton : ButtonClass {
	
	public Transform spriteObj;
	public Renderer[] spriteRenderer;
	
	public Material[] focusMaterial;
	private Material[] normalMaterial = new Material[0];
	
	private bool isFocused;
	private float initScale;
	private float lerpTime;
	
	public void Initialize()
	{
		lerpTime = 0f;
		initScale = spriteObj.localScale.x;
		normalMaterial = new Material[spriteRenderer.Length];
		for(int i = 0; i < spriteRenderer.Length; i++){
			// Reading .material gives each renderer's own material instance, and that instance is
			// stored.
			normalMaterial[i] = spriteRenderer[i].material;
		}
	}
	
	public void RefreshMaterials()
	{
		for(int i = 0; i < spriteRenderer.Length; i++){
			// Copies each renderer's current texture into its stored normal material.
			normalMaterial[i].mainTexture = spriteRenderer[i].material.mainTexture;
		}
	}
	
	public override void FocusOn()
	{
		isFocused = true;

		for(int i = 0 ; i < spriteRenderer.Length; i++){
			spriteRenderer[i].material = focusMaterial[i];
			// The focus material takes the normal texture, so the focused button shows the same
			// image.
			spriteRenderer[i].material.mainTexture = normalMaterial[i].mainTexture;
		}
	}
	public override void FocusOff()
	{
		isFocused = false;

		for(int i = 0 ; i < spriteRenderer.Length; i++){
			spriteRenderer[i].material = normalMaterial[i];
		}
	}
	
	public override void FocusOffState ()
	{
		// Initializes on demand when it hasn't run yet or the renderer count differs.
		if(normalMaterial.Length != spriteRenderer.Length){
			Initialize();
		}
		RefreshMaterials();
		FocusOff();
		lerpTime = 0f;
		SetScale(initScale);
	}
	
	public override void FocusOnState ()
	{
		FocusOn();
		lerpTime = 1f;
		// Update then recomputes the scale from lerpTime 1, which gives 1.1 times.
		SetScale(initScale * 1.15f);
	}
	
	private void Update() 
	{
		if(isFocused){
			if(lerpTime < 1f){
				// At 8 per second, a full transition takes about 0.125 s of GameManager delta
				// time.
				lerpTime += GameManager.Instance.DeltaTime * 8f;
			} else {
				lerpTime = 1f;
			}
		} else {
			if(lerpTime > 0f){
				lerpTime -= GameManager.Instance.DeltaTime * 8f;
			} else {
				lerpTime = 0f;
			}
		}
		// SmoothStep eases the scale in and out between the base and 1.1 times.
		SetScale(Mathf.SmoothStep(initScale, initScale * 1.1f, lerpTime));
	}
	
	private void SetScale(float scale)
	{
		spriteObj.localScale = new Vector3(scale, scale, scale);
	}
}
