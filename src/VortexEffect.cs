/*
 * Like the twirl effect, each frame goes through the same distortion helper with this component's
 * angle, center and radius, but here the default radius is 0.4 per axis.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Displacement/Vortex")]
[ExecuteInEditMode]
public class VortexEffect : ImageEffectBase {
	
	public Vector2 radius = new Vector2(0.4f, 0.4f);
	/// <summary>
	/// The inspector value goes to the helper unchanged on every frame.
	/// </summary>
	public float angle = 50;
	public Vector2 center = new Vector2(0.5f, 0.5f);
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
	}
}
