/*
 * Plays the game's scripts through xUnit facts on the scenes Program builds. Results are read from
 * the stub engine's objects, PlayerPrefs, Time and the ad stubs' log lines. Each test loads a
 * scene with Load, steps frames with Run and presses buttons by calling the scripts' public
 * methods. Engine, prefs, time and console are static and shared, so parallel runs are disabled
 * and each test sets the prefs it reads.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's jobs, played by the stand-in engine in the example's scenes.</summary>
public class Jobs {
	StringWriter output = new StringWriter();
	/// <summary>
	/// xUnit builds a new instance per test, so each test's Log sees only its own output.
	/// </summary>
	public Jobs() { Console.SetOut(output); }

	string[] Log() => output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
	static void Run(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }
	static T Find<T>() => Engine.objects.Select(g => g.GetComponent<T>()).First(c => c != null);
	/// <summary>
	/// Clearing drops the previous test's scene. LoadLevel only marks the scene: the builder runs
	/// at the end of this frame, and the scene's scripts start on the caller's next Run.
	/// </summary>
	static void Load(int scene) {
		Application.scenes = Program.Scenes;
		Engine.objects.Clear();
		Application.LoadLevel(scene);
		Run();
	}
	static (ManagerScript, PlayerColliders) Level() {
		// Prefs outlive tests, so the truck choice is reset; with 1, the countdown test shows only
		// the second vehicle active.
		PlayerPrefs.SetInt("SelectedTruck", 0);
		Load(3);
		Run();
		return (Find<ManagerScript>(), Find<PlayerColliders>());
	}
	static void Park(PlayerColliders bus, string stop) {
		// Putting the bus on the stop's centre makes the boxes overlap, so the next frame sends
		// OnTriggerEnter.
		bus.transform.position = Engine.objects.First(g => g.name == stop).transform.position;
		Run();
	}

	[Fact]
	public void MainMenuStartsAdsAndOpensPlayAndStore() {
		PlayerPrefs.SetInt("RateUs", 0);
		Load(0);
		Run();
		Find<MainMenuScript>().ButtonMore();
		Assert.Equal(new[] { "AdMob and Leadbolt initialized", "AdMob interstitial would show", "Store would open the publisher's page" }, Log());
		Find<MainMenuScript>().ButtonPlay();
		Run();
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void ExitDialogOpensClosesAndQuits() {
		Load(0);
		Run();
		var menu = Find<MainMenuScript>();
		Input.key = KeyCode.Escape;
		Run();
		Assert.True(menu.exitDia.activeSelf);
		Assert.All(menu.hideAll, g => Assert.False(g.activeSelf));
		menu.ButtonNo();
		Assert.False(menu.exitDia.activeSelf);
		Assert.All(menu.hideAll, g => Assert.True(g.activeSelf));
		Assert.Equal("Leadbolt interstitial would show", Log().Last());
		menu.ButtonYes();
		Assert.True(Application.quit);
	}

	[Fact]
	public void RateUsIsAskedOnceWhenFlagged() {
		PlayerPrefs.SetInt("RateUs", 1);
		Load(0);
		Run();
		Load(0);
		Run();
		// Two menu loads give exactly one prompt, and the flag is cleared afterwards.
		Assert.Single(Log(), "Rate-us prompt would show");
		Assert.Equal(0, PlayerPrefs.GetInt("RateUs"));
	}

	[Fact]
	public void LevelSelectionOpensSavedLevelsAndLoads() {
		PlayerPrefs.SetInt("unlockedLevels", 1);
		Load(1);
		Run();
		var s = Find<Exc_LevelSelection>();
		// With 1 saved, two buttons open: the saved count plus one.
		Assert.Equal(new[] { true, true, false }, s.levels.Select(b => b.enabled));
		Assert.Equal(new[] { true, true, false }, s.levels.Select(b => b.GetComponent<Image>().sprite == s.newImage));
		s.OpenLevel(4);
		Assert.True(s.loading.activeSelf);
		Run();
		Assert.Equal(4, Application.loadedLevel);
		Load(1);
		Find<Exc_LevelSelection>().ButtonBack();
		Run();
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void LevelSelectionCapsAtTotalLevels() {
		PlayerPrefs.SetInt("unlockedLevels", 9);
		Load(1);
		var s = Find<Exc_LevelSelection>();
		// This is set between the build frame and the frame that starts the scripts, so the cap is
		// in place when they read it; 9 saved still opens only two buttons.
		s.totalLevels = 1;
		Run();
		Assert.Equal(new[] { true, true, false }, s.levels.Select(b => b.enabled));
	}

	[Fact]
	public void CountdownShowsSecondsAndFailsOnce() {
		PlayerPrefs.SetInt("SelectedTruck", 1);
		Load(3);
		// Twelve more frames are 0.24 s of game time at 0.02 s each.
		Run(12);
		var m = Find<ManagerScript>();
		Assert.Equal(new[] { false, true }, m.activeVehicle.Select(g => g.activeSelf));
		Assert.Equal("19", m.timeText.text);
		Assert.Equal("19", m.mainTimeText.text);
		// 1100 frames are 22 s, enough for the countdown to reach zero.
		Run(1100);
		Assert.True(m.dia_failed.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.All(m.hideAll, g => Assert.False(g.activeSelf));
		// The ad line appears once, although frames keep running after the failure.
		Assert.Single(Log(), "AdMob interstitial would show");
	}

	[Fact]
	public void PauseAndResumeUntilTheRoundIsOver() {
		var (m, _) = Level();
		m.Btn_Paused();
		Assert.Equal(0, Time.timeScale);
		Assert.True(m.dia_pause.activeSelf);
		Assert.False(m.btn_pause.activeSelf);
		// Failing while paused does not show the fail dialog.
		m.Dia_Failed();
		Assert.False(m.dia_failed.activeSelf);
		m.Btn_Resume();
		Assert.Equal(1, Time.timeScale);
		Assert.False(m.dia_pause.activeSelf);
		Assert.True(m.btn_pause.activeSelf);
		m.Dia_Failed();
		// Once the round has failed, pausing no longer shows the pause dialog.
		m.Btn_Paused();
		Assert.False(m.dia_pause.activeSelf);
	}

	[Fact]
	public void DialogButtonsLoadScenes() {
		var (m, _) = Level();
		m.Dia_Failed();
		m.Btn_Restart();
		Assert.Equal(1, Time.timeScale);
		Run();
		Assert.Equal(3, Application.loadedLevel);
		Find<ManagerScript>().Btn_Next();
		Run();
		Assert.Equal(4, Application.loadedLevel);
		Find<ManagerScript>().Btn_MainMenu();
		Run();
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void PickUpAtTheFirstStop() {
		var (m, bus) = Level();
		m.Stop();
		m.Continue();
		var time = m.gametime;
		Run();
		Assert.True(m.gametime < time);
		Park(bus, "Stop");
		time = m.gametime;
		var first = bus.passengers[0].transform.position;
		Run();
		Assert.Equal(time, m.gametime);
		Assert.False(m.btn_pause.activeSelf);
		Assert.True(bus.GetComponent<Rigidbody>().isKinematic);
		Assert.False(bus.parkingCircle1.activeSelf);
		Assert.Same(bus.arrow.point2, bus.arrow.point);
		Assert.Equal("Passengers 3", bus.passnger.text);
		Assert.Equal("3", bus.passengertext2.text);
		Assert.True(bus.passengers[0].GetComponent<Animation>().IsPlaying("walk"));
		// One frame moves the first passenger by its speed 2 times 0.02 s, which is 0.04.
		Assert.Equal(0.04f, (bus.passengers[0].transform.position - first).magnitude, 4);
		Run(150);
		Assert.All(bus.passengers, g => Assert.False(g.activeSelf));
		Assert.True(m.btn_pause.activeSelf);
		Assert.False(bus.GetComponent<Rigidbody>().isKinematic);
		Assert.True(bus.parkingCircle2.activeSelf);
		time = m.gametime;
		// Hidden by hand, the circle stays hidden over the next frame while the clock runs again.
		bus.parkingCircle2.SetActive(false);
		Run();
		Assert.True(m.gametime < time);
		Assert.False(bus.parkingCircle2.activeSelf);
	}

	[Fact]
	public void PassengerIsHiddenFacingTheLogoWithinTwoUnitsOrTouchingTheBus() {
		var (_, bus) = Level();
		var logo = Engine.objects.First(g => g.name == "logo").transform.position;
		var p = bus.passengers;
		// This places the first passenger 1 below and 2.8 before the logo along z, which leaves it
		// shown; 2.2 hides it. The second overlaps the bus's box.
		p[0].transform.position = logo - new Vector3(0, 1, 2.8f);
		p[1].transform.position = bus.transform.position;
		Run();
		Assert.True(p[0].activeSelf);
		Assert.False(p[1].activeSelf);
		p[0].transform.position = logo - new Vector3(0, 1, 2.2f);
		Run();
		Assert.False(p[0].activeSelf);
	}

	[Fact]
	public void DropOffAtTheSecondStop() {
		PlayerPrefs.SetInt("unlockedLevels", 0);
		PlayerPrefs.SetInt("totalScore", 10);
		PlayerPrefs.SetInt("GameOver", 0);
		var (m, bus) = Level();
		Park(bus, "Stop");
		Run(150);
		Park(bus, "Stop2");
		Assert.True(bus.GetComponent<Rigidbody>().isKinematic);
		var below = bus.passengerTarget.transform.position - new Vector3(0, 2, 0);
		// Each passenger is one frame's travel from the point 2 below passengerTarget: 0.04, 0.06
		// and 0.08 for speeds 2, 3 and 4.
		Assert.All(bus.passengers, g => Assert.Equal(g.GetComponent<CharacterMoving>().speed * 0.02f, (g.transform.position - below).magnitude, 4));
		// The success dialog comes between 190 and 210 frames after parking, that is, 3.8 to 4.2
		// s.
		Run(190);
		Assert.False(m.dia_success.activeSelf);
		Run(20);
		Assert.True(m.dia_success.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.False(m.btn_pause.activeSelf);
		// This is the 10 saved plus 150 for the round.
		Assert.Equal(160, PlayerPrefs.GetInt("totalScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("unlockedLevels"));
		Assert.Equal("AdMob interstitial would show", Log().Last());
	}

	[Fact]
	public void SuccessAlwaysAsksForAnAlternatingAdScoresOnceAndOnlyRaisesUnlockedLevels() {
		PlayerPrefs.SetInt("unlockedLevels", 5);
		PlayerPrefs.SetInt("totalScore", 0);
		// GameOver 1 makes success show the Unity ad, where 0 gave AdMob.
		PlayerPrefs.SetInt("GameOver", 1);
		var (m, bus) = Level();
		Park(bus, "Stop2");
		Run(210);
		Assert.Equal("Unity ad would show", Log().Last());
		// A saved 5 is not lowered to this level's unlock.
		Assert.Equal(5, PlayerPrefs.GetInt("unlockedLevels"));
		// Calling the success handler again shows AdMob but adds the 150 only once.
		m.Dia_Success();
		Assert.Equal("AdMob interstitial would show", Log().Last());
		Assert.Equal(150, PlayerPrefs.GetInt("totalScore"));
	}

	[Fact]
	public void RollOverFails() {
		var (m, bus) = Level();
		// Turning the bus upside down fails the round within two frames.
		bus.transform.up = new Vector3(0, -1, 0);
		Run(2);
		Assert.True(m.dia_failed.activeSelf);
		Assert.Single(Log(), "AdMob interstitial would show");
	}

	[Fact]
	public void ArrowFacesFirstPointThenSecond() {
		var (_, bus) = Level();
		var a = bus.arrow;
		Assert.Equal((a.point1.position - a.transform.position).normalized, a.transform.forward);
		// The arrow faces point1 from the start; after ChangeTarget, one frame turns it to point2.
		a.ChangeTarget();
		Run();
		Assert.Equal((a.point2.position - a.transform.position).normalized, a.transform.forward);
	}
}
