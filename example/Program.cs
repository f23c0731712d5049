/*
 * Runs the game's scripts without a device. Each entry of Scenes builds one scene as plain
 * objects, and Main loads the menu, presses Play, opens the first level, then drives the bus
 * forward until the success dialog shows. Scene indices are 0 for the menu, 1 for level selection
 * and 2 to 5 for the same level layout. Settle follows every load, because the stub engine swaps
 * scenes only at the end of a frame and starts their scripts on the next.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: builds the scenes from the game's scripts and plays them as a player would.
/// </summary>
public static class Program {

	/// <summary>
	/// Application.scenes is set to this array, so an entry's index is the number LoadLevel takes,
	/// and level button 0 reaches index 3, a Level.
	/// </summary>
	public static Action[] Scenes = { MainMenu, LevelSelection, Level, Level, Level, Level };

	/// <summary>
	/// Inactive objects are skipped by the stub engine's triggers, Awake, Start and Update, and by
	/// FindWithTag, until SetActive(true).
	/// </summary>
	static GameObject Hidden(string name) {
		var g = new GameObject(name);
		g.SetActive(false);
		return g;
	}
	static GameObject Box(string name, string tag, float x, float y, float z, float sx, float sy, float sz, bool trigger) {
		var g = new GameObject(name) { tag = tag };
		g.transform.position = new Vector3(x, y, z);
		var c = g.AddComponent<Collider>();
		c.size = new Vector3(sx, sy, sz);
		c.isTrigger = trigger;
		return g;
	}
	static Text Label(string name) => new GameObject(name).AddComponent<Text>();

	public static void MainMenu() {
		var menu = new GameObject("Menu").AddComponent<MainMenuScript>();
		menu.hideAll = new[] { new GameObject("Buttons"), new GameObject("Title") };
		menu.exitDia = Hidden("ExitDialog");
	}

	/// <summary>Level button i opens scene i + 3.</summary>
	public static void LevelSelection() {
		var s = new GameObject("LevelSelection").AddComponent<Exc_LevelSelection>();
		s.totalLevels = 3;
		s.loading = Hidden("Loading");
		s.newImage = new Sprite();
		s.levels = new Button[3];
		for (int i = 0; i < 3; i++) {
			var g = new GameObject("Level" + (i + 1));
			g.AddComponent<Image>().sprite = new Sprite();
			(s.levels[i] = g.AddComponent<Button>()).enabled = false;
		}
	}

	/// <summary>The road runs along z: the bus starts at 0, the first stop is at 20 and the second at 60.</summary>
	public static void Level() {
		var m = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<ManagerScript>();
		m.timeText = Label("Time");
		m.mainTimeText = Label("MainTime");
		m.dia_pause = Hidden("PauseDialog");
		m.dia_success = Hidden("SuccessDialog");
		m.dia_failed = Hidden("FailedDialog");
		m.btn_pause = new GameObject("PauseButton");
		m.hideAll = new[] { m.btn_pause, m.mainTimeText.gameObject };
		var bus = Box("Bus", "Player", 0, 1, 0, 2, 2, 4, false);
		m.activeVehicle = new[] { bus, new GameObject("Truck") };
		bus.AddComponent<Rigidbody>();
		var p = bus.AddComponent<PlayerColliders>();
		p.passnger = Label("Passengers");
		p.passengertext2 = Label("PassengerCount");
		// The bus's half-length along z is 2 and this trigger's is 1, so they overlap once their
		// centres are under 3 apart; driven in 0.5 steps from 0, the bus first touches it at z
		// 17.5 (gap 2.5).
		var stop = Box("Stop", "stop", 0, 1, 20, 4, 2, 2, true);
		var stop2 = Box("Stop2", "Stop2", 0, 1, 60, 4, 2, 2, true);
		p.passengerTarget = new GameObject("PassengerTarget");
		p.passengerTarget.transform.position = new Vector3(2, 1, 18);
		p.passengerTarget2 = new GameObject("PassengerTarget2");
		p.passengerTarget2.transform.position = new Vector3(6, 1, 60);
		p.passengers = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// Passengers stand at x 3 at z 12, 14 and 16, with speeds 2, 3 and 4; their x gap of 3
			// from the bus exceeds the 1.5 reach of the two half-widths, so the bus does not touch
			// them while it drives past.
			var g = p.passengers[i] = Box("Passenger" + (i + 1), "passenger", 3, 1, 12 + 2 * i, 1, 2, 1, true);
			g.AddComponent<Animation>();
			g.AddComponent<CharacterMoving>().speed = 2 + i;
		}
		p.parkingCircle1 = new GameObject("ParkingCircle1");
		p.parkingCircle2 = Hidden("ParkingCircle2");
		p.arrow = new GameObject("Arrow").AddComponent<LookAtArrow>();
		p.arrow.transform.position = new Vector3(0, 4, 0);
		p.arrow.point1 = stop.transform;
		p.arrow.point2 = stop2.transform;
		Box("Terrain", "Untagged", 0, -1.5f, 50, 100, 1, 400, false);
		Box("logo", "Untagged", 2, 2, 18.5f, 1, 1, 1, false);
	}

	/// <summary>
	/// First throws when no object has a T; inactive objects are searched too, so hidden dialogs
	/// are found.
	/// </summary>
	static T Find<T>() => Engine.objects.Select(g => g.GetComponent<T>()).First(c => c != null);

	/// <summary>One frame loads the asked-for scene, the next starts its scripts.</summary>
	static void Settle() {
		// After the second frame, Awake, Start and the first Update of each new active, enabled
		// script have run.
		Engine.Frame();
		Engine.Frame();
	}

	static void Show(string step) {
		var live = Engine.objects.Where(g => g.activeSelf);
		Console.WriteLine($"== {step}: scene {Application.loadedLevel}, timeScale {Time.timeScale}, unlockedLevels {PlayerPrefs.GetInt("unlockedLevels")}, totalScore {PlayerPrefs.GetInt("totalScore")}");
		// Only active objects whose names contain one of these words are listed: dialogs, parking
		// circles, the pause button and the loading panel.
		Console.WriteLine("   shown: " + string.Join(", ", live.Where(g => new[] { "Dialog", "Circle", "Button", "Loading" }.Any(g.name.Contains)).Select(g => g.name)));
		Console.WriteLine("   texts: " + string.Join(", ", Engine.objects.Select(g => g.GetComponent<Text>()).Where(t => t != null).Select(t => $"{t.name} '{t.text}'")));
		Console.WriteLine("   open level buttons: " + string.Join(", ", Engine.objects.Select(g => g.GetComponent<Button>()).Where(b => b?.enabled == true).Select(b => b.name)));
	}

	static void Main() {
		// Scenes must be registered before the first frame, which calls the builder for the
		// pending index.
		Application.scenes = Scenes;
		Application.LoadLevel(0);
		Settle();
		Show("Main menu");
		Find<MainMenuScript>().ButtonPlay();
		Settle();
		Show("Level selection");
		Find<Exc_LevelSelection>().OpenLevel(3);
		Settle();
		Show("Level 1");
		var bus = GameObject.FindWithTag("Player");
		var body = bus.GetComponent<Rigidbody>();
		var success = Find<ManagerScript>().dia_success;
		bool held = false;
		// The 5000-frame cap ends the loop if the round is never won. Each frame moves the bus 0.5
		// forward unless a script has made its body kinematic, which is how the bus is held.
		for (int f = 0; f < 5000 && !success.activeSelf; f++) {
			if (!body.isKinematic)
				bus.transform.position = bus.transform.position + Vector3.forward * 0.5f;
			Engine.Frame();
			if (held != body.isKinematic) {
				held = body.isKinematic;
				Show(held ? $"Bus held at z {bus.transform.position.z}" : "Passengers aboard, bus released");
			}
		}
		Show("Round won");
		Find<ManagerScript>().Btn_MainMenu();
		Settle();
		Show("Main menu");
		Find<MainMenuScript>().ButtonPlay();
		Settle();
		Show("Level selection");
	}
}
