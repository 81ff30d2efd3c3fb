/*
 * Each frame turns the IAP listener on while there is no current run, the run is paused, a revive
 * HUD exists, or RunnerHero is disabled. It turns the listener off during active, unpaused play.
 */
using UnityEngine;

public class SmartIAPListenerEnabler:MonoBehaviour
{
	public SmartIAPListener smartIAPListener;
	// Update is called once per frame
	void Update ()
	{
		// Any null reference, such as a missing hudSystem or listener, skips this frame's update
		// silently.
		try{
		if(RunnerHero.current != null)
		{
			if(RunnerHero.current.hudSystem.IsPaused()|| RunnerHero.current.reviveHud != null)
			{
				if(!smartIAPListener.enabled)
				{
					smartIAPListener.enabled = true;
				}
			}
			else
			{
				if(RunnerHero.current.enabled)
				{
					if(smartIAPListener.enabled)
					{
						smartIAPListener.enabled = false;
					}
				}
				else
				{
					if(!smartIAPListener.enabled)
					{
						smartIAPListener.enabled = true; 
					}
				}
			}
		}
		else
		{
			if(!smartIAPListener.enabled)
			{
				smartIAPListener.enabled = true;
			}
				
		}
		}catch(System.NullReferenceException)
		{
			
		}
	}
}
