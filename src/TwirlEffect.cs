/*
 * Each camera frame goes through a shared distortion helper with the inherited material and the
 * angle, center and radius fields below.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Displacement/Twirl")]
[ExecuteInEditMode]
public class TwirlEffect : ImageEffectBase {
	
	public Vector2 radius = new Vector2(0.3f, 0.3f);
	/// <summary>
	/// The inspector value goes to the helper unchanged on every frame, so edits show at once, even
	/// in the editor.
	/// </summary>
	public float angle = 50.0f;
	public Vector2 center = new Vector2(0.5f, 0.5f);
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
	}
	
}
