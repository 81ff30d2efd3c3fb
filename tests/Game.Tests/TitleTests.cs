/*
 * Plays the title screen: saved equipment, choosing a character and costume, moving between
 * categories, settings, dioramas and first-session tracking. Start sets the selected character,
 * weapon and gear ids back to 0 before Play.Start, because these static fields would otherwise
 * carry choices over from an earlier test in the same process. As in the other tests, prefs
 * written after a start are only read once Restart relaunches the game. Each test ends by checking
 * that Engine.Errors is empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start and the title screen: each job played through the host's commands.
public class TitleTests
{
	// A first start of the game: the choices a device would start without.
	static void Start()
	{
		// The chained assignment sets all three static ids to 0.
		RunnerHero.selectedCharacterId = RunnerHero.selectedWeaponSelect = GearUseSystem.currentGearId = 0;
		Play.Start();
	}

	static TitleScreenCharacter Character { get { return TitleScreen.current.character; } }

	[Fact]
	public void StartShowsSavedEquipmentVersionAndTip()
	{
		Start();
		// Equipped scarf 1, shuriken 2 and sword 2 are saved here and read back into the static
		// selections on restart.
		PlayerPrefs.SetInt("EQUIPPED_Scarf", 1);
		PlayerPrefs.SetInt("EQUIPPED_Shuriken", 2);
		PlayerPrefs.SetInt("EQUIPPED_Sword", 2);
		Play.Restart();
		string screen = Play.Do("frames 2", "screen");
		Assert.Contains("scene 0: Title Screen", screen);
		// The "\n" makes this match only the plain costume's name and not a longer one that starts
		// with "Kage".
		Assert.Contains("Character: Kage\n", screen);
		Assert.Contains("Sword: Nodachi", screen);
		Assert.Contains("Version: v1.24", screen);
		Assert.Contains("Tip Heading: Game Tips", screen);
		Assert.Equal(1, RunnerHero.selectedScarfSelect);
		Assert.Equal(2, RunnerHero.selectedShurikenSelect);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ChooseCharacterAndCostume()
	{
		Start();
		// Next Character goes from Kage to Suzu; Next Costume steps through Suzu's two costumes
		// and wraps back to the plain one.
		Assert.Contains("Character: Suzu\n", Play.Do("click Next Character", "screen"));
		Assert.Contains("Character: Suzu Frost", Play.Do("click Next Costume", "screen"));
		Assert.Contains("Character: Suzu\n", Play.Do("click Next Costume", "screen"));
		Assert.Contains("Character: Suzu Frost", Play.Do("click Previous Costume", "screen"));
		// Confirm saves id 11 both in the pref and in the static selection.
		Play.Do("click Confirm");
		Assert.Equal(11, PlayerPrefs.GetInt("EQUIPPED_Character"));
		Assert.Equal(11, RunnerHero.selectedCharacterId);
		// Previous Character changes only what is shown, and Revert brings back the confirmed Suzu
		// Frost.
		Assert.Contains("Character: Kage\n", Play.Do("click Previous Character", "screen"));
		Assert.Contains("Character: Suzu Frost", Play.Do("click Revert", "screen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CategoriesMoveStripAndCameraAndStoreMode()
	{
		Start();
		Camera cam = Camera.main;
		// The store turns fog on, hides the scenery, and moves the camera to (-4, 2, -6) and the
		// category strip to (-2, 0, 0), each within 0.1.
		Play.Do("click Store", "seconds 2");
		Assert.True(RenderSettings.fog);
		Assert.False(GameObject.Find("Scenery"));
		Assert.True((cam.transform.localPosition - new Vector3(-4, 2, -6)).magnitude < 0.1f);
		Assert.True((GameObject.Find("Categories").transform.localPosition - new Vector3(-2, 0, 0)).magnitude < 0.1f);
		// Preview plays the Weapon Preview animation, puts the sword in the right hand and narrows
		// the field of view below 60.
		string screen = Play.Do("click Preview", "seconds 1", "screen");
		Assert.Contains("Gear 1: Twin Kama", screen);
		Assert.True(Character.GetAnimator().GetCurrentAnimatorStateInfo(0).IsName("Weapon Preview"));
		Assert.Equal("Right Hand", GameObject.Find("Sword").transform.parent.name);
		Assert.True(cam.fieldOfView < 60);
		// The next category turns fog off, shows the scenery, ends the preview and moves the
		// camera to (0, 2, -6) and the strip to (-4, 0, 0).
		Play.Do("click Next Category", "seconds 2");
		Assert.False(RenderSettings.fog);
		Assert.True(GameObject.Find("Scenery"));
		Assert.False(TitleScreen.current.titleScreenWeaponPreview.isPreview());
		Assert.True((cam.transform.localPosition - new Vector3(0, 2, -6)).magnitude < 0.1f);
		Assert.True((GameObject.Find("Categories").transform.localPosition - new Vector3(-4, 0, 0)).magnitude < 0.1f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SettingsChangeAndSurviveARestart()
	{
		Start();
		Assert.True(Character.music.isPlaying);
		// Each click prints its new state, and the title music stops once music is off.
		Assert.Contains("Sound Effects are now Off", Play.Do("click Settings", "click Sound", "screen"));
		Assert.Contains("Music is now Off", Play.Do("click Music", "frames 5", "screen"));
		Assert.False(Character.music.isPlaying);
		Assert.Contains("God mode is now On", Play.Do("click God Mode", "screen"));
		Assert.Contains("Control sensitivity is set to High", Play.Do("click Sensitivity", "screen"));
		Play.Restart();
		// After the restart, sound and music show no check, god mode and high sensitivity are
		// checked, and sensitivity is saved as 2.
		string screen = Play.Do("click Settings", "frames 2", "screen");
		Assert.DoesNotContain("Sound Check", screen);
		Assert.DoesNotContain("Music Check", screen);
		Assert.Contains("God Mode Check: on", screen);
		Assert.Contains("Sensitivity Check: high", screen);
		Assert.False(Character.music.isPlaying);
		Assert.Equal(2, PlayerPrefs.GetInt("Sensitivity"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DioramaAndModelPanel()
	{
		Start();
		Play.Do("click Awards", "click Next Diorama");
		// Next moves the award camera from diorama 1 to 2; two steps back from 2 land on 3, so
		// going back from the first wraps to diorama 3.
		Assert.Equal(GameObject.Find("Diorama 2").transform.position, GameObject.Find("Award Camera").transform.position);
		Play.Do("click Previous Diorama", "click Previous Diorama");
		Assert.Equal(GameObject.Find("Diorama 3").transform.position, GameObject.Find("Award Camera").transform.position);
		Assert.Contains("Character: Kage\n", Play.Do("click Store", "frames 2", "screen"));
		// In the store, swipes step the shown character's costume.
		Assert.Contains("Character: Kage Crimson", Play.Do("swipe left", "frames 2", "screen"));
		Assert.Contains("Character: Kage\n", Play.Do("swipe right", "frames 2", "screen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FirstSessionEventsAreRecordedOnce()
	{
		Start();
		var events = FuseboxxTracking.Instance.Events;
		int before = events.Count;
		// Each screen is opened twice, but the FirstSession events name STORE, SETTINGS and
		// MISSION once each, in that order.
		Play.Do("click Store", "click Premium", "click Settings", "click Store", "click Premium", "click Settings");
		Play.Do("click Map", "frames 2", "click Map Button", "click Mission 1", "click Play");
		var first = events.Skip(before).Where(e => e.name == "FirstSession").Select(e => (string)e.args[0]).ToArray();
		Assert.Equal(new[] { "STORE", "SETTINGS", "MISSION" }, first);
		// The SETTINGS event's third argument is a Hashtable holding the music and sound states,
		// both On by default.
		var settings = (System.Collections.Hashtable)events.Skip(before).First(e => (string)e.args[0] == "SETTINGS").args[2];
		Assert.Equal(new object[] { "On", "On" }, new[] { settings["Music"], settings["Sound"] });
		// Each screen visited also has its TRACKED_ pref saved as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("TRACKED_MISSION"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACKED_STORE"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACKED_PREMIUM"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACKED_SETTINGS"));
		Assert.Empty(Engine.Errors);
	}
}
