/*
 * Makes a light drift between random shadow strengths and intensities. Start picks a target and
 * speed for each value and applies them at once. Each frame, Update eases each value toward its
 * target. When a value arrives, it picks a new target and speed within the serialized min/max
 * ranges.
 */
using UnityEngine;

public class RandomLighting : MonoBehaviour {
	[SerializeField] private float minShadowStrength = 0.1f;
	[SerializeField] private float maxShadowStrength = 0.35f;

	[SerializeField] private float minShadowSpeed = 0.05f;
	[SerializeField] private float maxShadowSpeed = 0.8f;

	[SerializeField] private float minIntensity = 1f;
	[SerializeField] private float maxIntensity = 1.5f;

	[SerializeField] private float minIntensitySpeed = 0.05f;
	[SerializeField] private float maxIntensitySpeed = 0.2f;

	[SerializeField] private Light targetLight;

	private float shadowStrength;
	private float targetStrength;
	private float shadowSpeed;

	private float intensity;
	private float targetIntensity;
	private float intensitySpeed;

	void Start () {
		targetStrength = Random.Range(minShadowStrength, maxShadowStrength);
		shadowStrength = targetStrength;
		shadowSpeed = Random.Range(minShadowSpeed, maxShadowSpeed);

		targetLight.shadowStrength = shadowStrength;

		targetIntensity = Random.Range(minIntensity, maxIntensity);
		intensity = targetIntensity;
		intensitySpeed = Random.Range(minIntensitySpeed, maxIntensitySpeed);

		targetLight.intensity = intensity;
	}

	void Update () {
		// Lerp by deltaTime*speed moves a fraction of the remaining gap, so the approach slows as
		// it nears the target. For example, at 60 fps with speed 0.6, the value moves 1% of the
		// gap per frame.
		shadowStrength = Mathf.Lerp(shadowStrength, targetStrength, Time.deltaTime * shadowSpeed);
		shadowStrength = Mathf.Clamp(shadowStrength, minShadowStrength, maxShadowStrength);

		// Without this 0.01 snap the easing would never reach the target exactly, so no new target
		// would be picked.
		if (Mathf.Abs(shadowStrength-targetStrength) < 0.01) {
			shadowStrength = targetStrength;
			targetStrength = Random.Range(minShadowStrength, maxShadowStrength);
			shadowSpeed = Random.Range(minShadowSpeed, maxShadowSpeed);
		}

		targetLight.shadowStrength = shadowStrength;

		// Intensity follows the same scheme with its own range and speed.
		intensity = Mathf.Lerp(intensity, targetIntensity, Time.deltaTime * intensitySpeed);
		intensity = Mathf.Clamp(intensity, minIntensity, maxIntensity);

		if (Mathf.Abs(intensity-targetIntensity) < 0.01) {
			intensity = targetIntensity;
			targetIntensity = Random.Range(minIntensity, maxIntensity);
			intensitySpeed = Random.Range(minIntensitySpeed, maxIntensitySpeed);
		}

		targetLight.intensity = intensity;
	}
}
