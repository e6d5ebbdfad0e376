using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FpsHud : MonoBehaviour
{
	private Text text;
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private float time;
	public float updateInterval = 0.5F;

	void Awake()
	{
		text = GetComponent<Text>();
		timeleft = updateInterval;
		time = Time.realtimeSinceStartup;
	}

	void Update()
	{
		// Real time ignores Time.timeScale, so the readout stays right when the game is paused or
		// slowed.
		float delta = (Time.realtimeSinceStartup - time);
		time = Time.realtimeSinceStartup;
		timeleft -= delta;
		accum += delta;
		++frames;
// Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0 ) {
			// Average over the interval. For example, 30 frames in 0.5 s gives 60.
			float fps = frames / accum;

			// The shown value is capped at 60 even when more frames were drawn.
			string fpsText = System.String.Format("{0} fps", Mathf.Min(60, Mathf.CeilToInt(fps)));
			text.text = fpsText;
			
			if(fps < 40)
				text.color = Color.red;
			else if(fps < 55)
			    text.color = Color.yellow;
			else
				text.color = Color.green;
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
