/*
 * Shows frames per second averaged over windows of at least half a second; e.g. 31 frames in 0.52
 * s reads "59.6 FPS".
 */
using UnityEngine;
using UnityEngine.UI;

public class dmFPSCounter : MonoBehaviour
{
	public Text fpsText;

	int frames;
	float elapsed;

	void OnEnable()
	{
		if (fpsText != null) fpsText.enabled = true;
	}

	void OnDisable()
	{
		if (fpsText != null) fpsText.enabled = false;
	}

	void Update()
	{
		frames++;
		elapsed += Time.deltaTime;
		if (elapsed < 0.5f) return;
		if (fpsText != null) fpsText.text = (frames / elapsed).ToString("0.0") + " FPS";
		frames = 0;
		elapsed = 0f;
	}
}
