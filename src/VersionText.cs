/*
 * Builds a version label from a prefix, the version number, an optional name and a suffix, and can
 * append a running frame rate. Start composes resultText once. UpdateText writes that text, plus
 * the averaged FPS, to whichever of the three text targets are set. When addFPS is on, Update
 * calls UpdateText every updateInterval seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour
{
	public Text textUI;

	public TextMesh textMesh;

	public GUIText textGUI;

	public string suffix;

	public string preffix;

	public bool addName;

	public bool addFPS;

	public float updateInterval = 0.5f;

	public static bool ChangedResolution = false;

	private float accum;

	private int frames;

	private float timeleft;

	private string versionNumber = "v1.24";

	private string versionName = "Release Candidate";

	private string resultText = string.Empty;

	private void Start()
	{
		string version = this.versionNumber;
		if (this.addName)
		{
			version = version + " - " + this.versionName;
		}
		this.resultText = this.preffix + version + this.suffix;
		if (this.textGUI != null)
		{
			this.textGUI.text = this.resultText;
		}
		if (this.textMesh != null)
		{
			this.textMesh.text = this.resultText;
		}
		// No frames have been counted yet, so the average is 0/0, which is NaN, and the label
		// first appears without FPS. This call is also the first write to textUI.
		this.UpdateText();
		this.timeleft = this.updateInterval;

		if (!VersionText.ChangedResolution)
		{
			VersionText.ChangedResolution = true;
		}
	}

	private void Update()
	{
		if (!this.addFPS)
		{
			return;
		}
		this.timeleft -= Time.deltaTime;
		// Adds this frame's rate scaled by timeScale, so paused time counts as 0. A zero deltaTime
		// adds nothing but still counts as a frame.
		this.accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
		this.frames++;
		if (this.timeleft <= 0.0)
		{
			this.UpdateText();
		}
	}

	private void UpdateText()
	{
		// Averages the per-frame rates: 25 frames with deltaTime 0.02 and timeScale 1 each add 50,
		// so fps is 50. Anything above 60 is capped at 60.
		float fps = this.accum / this.frames;
		if (fps >= 60f)
		{
			fps = 60f;
		}
		string fpsText = string.Empty;
		if (!float.IsNaN(fps))
		{
			fpsText = string.Format(" {0:F2} FPS", fps);
		}
		// Resets the window so that the next average covers only new frames.
		this.timeleft = this.updateInterval;
		this.accum = 0f;
		this.frames = 0;
		if (this.textGUI != null)
		{
			this.textGUI.text = this.resultText + fpsText;
		}
		if (this.textMesh != null)
		{
			this.textMesh.text = this.resultText + fpsText;
		}
		if (this.textUI != null)
		{
			this.textUI.text = this.resultText + fpsText;
		}
	}
}
