/*
 * Copies each camera frame to the destination through the inherited material, so the sepia look
 * comes entirely from that material's shader.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Color Adjustments/Sepia Tone")]
[ExecuteInEditMode]
public class SepiaToneEffect : ImageEffectBase
{
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, material);
	}
}
