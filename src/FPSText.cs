using UnityEngine;

public class FPSText : MonoBehaviour
{
	public TextMesh textMesh;
	public float updateInterval = 0.5f;
	
	private float accum   = 0; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	void  Start()
	{
		timeleft = updateInterval;  
	}
	
	void  Update()
	{
		// With a positive updateInterval, the label refreshes about every 0.5 s; fps is the mean
		// of per-frame rates, e.g. 30 frames at 60 fps give 60.
		timeleft -= Time.deltaTime;
		// Dividing by timeScale-scaled deltaTime and multiplying by timeScale yields the real
		// frame rate, even under slow motion.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			float fps = accum/frames;
			
			int fpsi = ((int)fps); 			
			string strFps = fpsi + "FPS";
			
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;

			if(textMesh!=null)
			{
				textMesh.text = strFps;
			}
		}
	}
}
