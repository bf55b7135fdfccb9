/*
 * Runs one frame with the camera's effects and checks the material values each one sets, as well
 * as the blit lines that Graphics logs.
 */
using UnityEngine;
using Xunit;

public class EffectTests : SceneTest
{
	[Fact]
	public void EffectsBlitThroughTheirMaterials()
	{
		GameObject camera = GameObject.Find("Camera");
		TwirlEffect twirl = camera.GetComponent<TwirlEffect>();
		VortexEffect vortex = camera.GetComponent<VortexEffect>();
		twirl.angle = 90;
		PlayerLoop.Run(1, 0.1f);
		Assert.Contains("Blit through Hidden/Sepia Tone", log.ToString());
		Assert.Equal(90, twirl.material.GetFloat("_Angle"));
		Assert.Equal(new Vector2(0.5f, 0.5f), twirl.material.GetVector("_Center"));
		Assert.Equal(new Vector2(0.3f, 0.3f), twirl.material.GetVector("_Radius"));
		// The vortex's angle 50 and radius 0.4 are its own settings, because the test changes only
		// the twirl.
		Assert.Equal(50, vortex.material.GetFloat("_Angle"));
		Assert.Equal(new Vector2(0.4f, 0.4f), vortex.material.GetVector("_Radius"));
		Assert.Contains("Blit through Hidden/Twist Effect _Angle=50 _Center=(0.5, 0.5) _Radius=(0.4, 0.4)", log.ToString());
	}
}
