// Stand-in for the analytics client: records each event as (name, arguments) and logs it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each method only records its name and arguments through Track; Hashtable arguments are logged as
/// their key=value pairs.
/// </summary>
public class FuseboxxTracking
{
	public static readonly FuseboxxTracking Instance = new FuseboxxTracking();
	public readonly List<(string name, object[] args)> Events = new List<(string name, object[] args)>();

	void Track(string name, params object[] args)
	{
		Events.Add((name, args));
		Debug.Log("Analytics " + name + "(" + string.Join(", ", args.Select(a => a is Hashtable h ? "{" + string.Join(", ", h.Keys.Cast<object>().Select(k => k + "=" + h[k])) + "}" : a)) + ")");
	}

	public void DisplayNotifications() { Track("DisplayNotifications"); }
	public void LevelStart(int level, Hashtable data) { Track("LevelStart", level, data); }
	public void LevelStartUnique(int level) { Track("LevelStartUnique", level); }
	public void LevelWon(int level, int powerups) { Track("LevelWon", level, powerups); }
	public void LevelWonUnique(int level, int replays, int powerups, int value) { Track("LevelWonUnique", level, replays, powerups, value); }
	public void LevelStageFailed(int level, Hashtable data) { Track("LevelStageFailed", level, data); }
	public void LevelFailedAfterWon(int level, double powerups) { Track("LevelFailedAfterWon", level, powerups); }
	public void FirstSession(string action, string label, Hashtable data) { Track("FirstSession", action, label, data); }
	public void FirstSession(string action, string label, string text, int value) { Track("FirstSession", action, label, text, value); }
}
