using UnityEngine;
using UnityEngine.UI;

public class dmFPSCounter : MonoBehaviour
{
	public Text fpsText;
	public float updateInterval = 0.5f;
	public float fps;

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
		if (elapsed < updateInterval) return;
		fps = frames / elapsed;
		frames = 0;
		elapsed = 0f;
		if (fpsText != null) fpsText.text = fps.ToString("0.0") + " FPS";
	}
}
