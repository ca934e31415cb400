using UnityEngine;



[AddComponentMenu("Image Effects/Color Adjustments/Sepia Tone")]
[ExecuteInEditMode]
public class SepiaToneEffect : ImageEffectBase
{
	// Called by the camera to apply the image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// Every bit of toning comes from the material's shader; this only blits through it.
		Graphics.Blit (source, destination, material);
	}
}
