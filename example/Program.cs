// The host's part, which the engine does in the game: builds a hunt scene as the editor and the
// Inspector would, steps its frames through the stand-in's loop, delivers the player's actions and
// the physics events, and prints what the scripts do.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program {
	/// <summary>
	/// Seconds per frame; Play turns a duration into Math.Round(seconds / Frame) steps, so Play(1)
	/// runs 20 frames and Play(0.5f) runs 10.
	/// </summary>
	const float Frame = 0.05f;
	/// <summary>
	/// Kept in the order Build spawns them (stag, zebra, tiger, sleeping tiger, standing tiger),
	/// because Main reaches animals[1], animals[2] and animals[3] by index.
	/// </summary>
	static readonly List<MonoBehaviour> animals = new List<MonoBehaviour>();
	/// <summary>
	/// Last printed animation and leg text per animal; Animal stores null, so each animal's first
	/// frame always prints.
	/// </summary>
	static readonly Dictionary<MonoBehaviour, string> states = new Dictionary<MonoBehaviour, string>();
	static readonly Dictionary<MonoBehaviour, int> sounds = new Dictionary<MonoBehaviour, int>();
	/// <summary>
	/// Last printed mission flags and overlay text. Overlay starts as "gone", the text Play builds
	/// when GUI.drawn is empty, so nothing prints until something is drawn; flags starts null and
	/// prints on the first frame.
	/// </summary>
	static string flags, overlay = "gone";
	/// <summary>
	/// Last printed kill count; Build zeroes BearCounter.killedBear but not this, so after kills in
	/// one mission the next opens by printing zero kills.
	/// </summary>
	static int kills;

	static void Main() {
		Console.WriteLine("Mission 1: sound off. Before play the sleeping tiger is shot; in play the tiger charges and is shot, and bullets hit the zebra.");
		Build();
		Play(1);
		Shoot("Sleeping tiger");
		Play(1);
		Console.WriteLine("The menu starts the hunt.");
		GUI_Controller.start = GUI_Controller.gamegui = true;
		// Runs at most 400 frames, stopping before the first frame whose check finds the tiger
		// already playing "Attack".
		Play(20, () => animals[2].animation.playing == "Attack");
		Play(0.5f);
		Shoot("Tiger");
		Play(45);
		Console.WriteLine("A bullet collides with the zebra's body.");
		animals[1].gameObject.SendMessage("OnCollisionEnter", new Collision(Bullet()));
		Play(1);
		Console.WriteLine("A bullet enters the zebra's trigger.");
		animals[1].gameObject.SendMessage("OnTriggerEnter", Bullet().GetComponent<Collider>());
		// Counts what is still tagged "Bullet" in Engine.objects, which shows whether the trigger
		// removed the bullet.
		Console.WriteLine($"ZebraController_1.triggerenter = {ZebraController_1.triggerenter}, bullets left: {Engine.objects.FindAll(o => o.tag == "Bullet").Count}");
		Play(1.5f);

		Console.WriteLine();
		Console.WriteLine("Mission 2: sound on, a 1920x1080 screen. The patrols, then the stag is shot and both tigers charge.");
		Build();
		// Build leaves Screen and PlayerPrefs alone, so these are set after it and hold for the
		// frames that follow.
		Screen.SetResolution(1920, 1080, false);
		PlayerPrefs.SetInt("sound", 1);
		GUI_Controller.start = GUI_Controller.gamegui = true;
		Play(30);
		Shoot("Stag");
		Play(2.5f);
		Console.WriteLine("A bullet collides with the sleeping tiger's body.");
		animals[3].gameObject.SendMessage("OnCollisionEnter", new Collision(Bullet()));
		Play(20, () => animals[3].animation.playing == "Attack");
		Play(2);
		foreach (var animal in animals)
			Console.WriteLine($"{animal.name,-15} ends at {animal.transform.position}");
	}

	/// <summary>Loads the scene anew: terrain, player, and the five animals with their waypoints, clips and texture.</summary>
	static void Build() {
		Engine.Clear();
		// The scripts share these statics, so each mission starts them lowered; start and gamegui
		// stay false until the menu step.
		GUI_Controller.start = GUI_Controller.gamegui = GUI_Controller.missioncomplete = GUI_Controller.missionfailed = false;
		Hit_Body.killedname = string.Empty;
		BearCounter.killedBear = 0;
		FPSInputController.gunfire = false;
		animals.Clear();
		// A 121 by 121 grid, indices 0 to 120, with values 3 + 2 sin(i/9) + 1.5 cos(j/13), so
		// heights stay between -0.5 and 6.5; i = 0, j = 0 gives 3 + 0 + 1.5 = 4.5.
		var heights = new float[121, 121];
		for (int i = 0; i <= 120; i++)
			for (int j = 0; j <= 120; j++)
				heights[i, j] = 3 + 2 * MathF.Sin(i / 9f) + 1.5f * MathF.Cos(j / 13f);
		Terrain.activeTerrain = new Terrain(heights, 1);
		var player = Point("Player", 60, 110);
		var bloodtext = new Texture { name = "blood" };
		var roar = new AudioClip { name = "tiger roar" };

		var stag = Animal<Stag_Controller>("Stag", 20, 20);
		// Each script's myTransform points at its own transform, as the Inspector would set it.
		stag.myTransform = stag.transform;
		(stag.starttarget, stag.target2, stag.target3, stag.target4) = Route("Stag", 20, 35);
		stag.deathsound = new AudioClip { name = "stag death" };

		var zebra = Animal<ZebraController_1>("Zebra", 70, 20);
		zebra.myTransform = zebra.transform;
		(zebra.starttarget, zebra.target2, zebra.target3, zebra.target4) = Route("Zebra", 70, 35);

		var tiger = Animal<TigerController3>("Tiger", 60, 60);
		tiger.myTransform = tiger.transform;
		(tiger.starttarget, tiger.target2, tiger.target3, tiger.target4) = Route("Tiger", 60, 70);
		tiger.player = player;
		tiger.playersound = roar;
		tiger.bloodtext = bloodtext;

		// The sleeping tiger has no waypoints; its target and the tiger's player are the same
		// Transform.
		var sleeping = Animal<TigerScript1>("Sleeping tiger", 100, 40);
		sleeping.myTransform = sleeping.transform;
		sleeping.target = player;
		sleeping.playersound = roar;
		sleeping.bloodtext = bloodtext;

		var standing = Animal<TigerController2>("Standing tiger", 100, 100);
		standing.myTransform = standing.transform;
		standing.bloodtext = bloodtext;
	}

	/// <summary>
	/// Spawns at height 0 with a y scale of 4, leaving the ground height to the script; the
	/// Animation and AudioSource are what Play later reads as animal.animation and animal.audio.
	/// </summary>
	static T Animal<T>(string name, float x, float z) where T : MonoBehaviour {
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, z);
		go.transform.localScale = new Vector3(1, 4, 1);
		go.AddComponent<Animation>();
		go.AddComponent<AudioSource>();
		var animal = go.AddComponent<T>();
		animals.Add(animal);
		// Registers the animal for Play's change tracking: a null state so its first frame prints,
		// and no clips printed yet.
		states[animal] = null;
		sounds[animal] = 0;
		return animal;
	}

	static Transform Point(string name, float x, float z) {
		var point = new GameObject(name).transform;
		point.position = new Vector3(x, Terrain.activeTerrain.SampleHeight(new Vector3(x, 0, z)), z);
		return point;
	}

	/// <summary>The four waypoints of a patrol: a square of side 15 from its start, numbered in the order walked.</summary>
	static (Transform, Transform, Transform, Transform) Route(string name, float x, float z) =>
		(Point(name + " 1", x, z), Point(name + " 2", x + 15, z), Point(name + " 3", x + 15, z + 15), Point(name + " 4", x, z + 15));

	static GameObject Bullet() {
		var bullet = new GameObject("Bullet") { tag = "Bullet" };
		bullet.AddComponent<Collider>();
		return bullet;
	}

	/// <summary>The player fires, and the shot hits the named animal; the gun's flag stays up: the player has fired.</summary>
	static void Shoot(string animal) {
		Console.WriteLine($"{Time.time,6:F2}s  The player shoots the {animal}.");
		FPSInputController.gunfire = true;
		Hit_Body.killedname = animal;
	}

	/// <summary>Steps frames for the given seconds, or until the condition holds, printing what changed.</summary>
	static void Play(float seconds, Func<bool> until = null) {
		// The check runs before each step, so a condition that already holds steps nothing;
		// without one the full count runs, e.g. 1.5 s gives 30 frames.
		for (int n = (int)Math.Round(seconds / Frame); n > 0 && until?.Invoke() != true; n--) {
			Engine.Step(Frame);
			foreach (var animal in animals) {
				// Read by reflection because only some scripts have a public number field; for the
				// others GetField returns null and no leg is shown.
				object leg = animal.GetType().GetField("number")?.GetValue(animal);
				string state = (animal.animation.playing ?? "-") + (leg == null ? "" : $", leg {leg}");
				var at = animal.transform.position;
				if (state != states[animal])
					Say($"{animal.name,-15} {state,-18} at {at}, terrain {Terrain.activeTerrain.SampleHeight(at):F2}");
				states[animal] = state;
				// Resumes from the last printed index, so each newly played clip is printed once.
				for (; sounds[animal] < animal.audio.played.Count; sounds[animal]++)
					Say($"{animal.name,-15} plays the sound \"{animal.audio.played[sounds[animal]].name}\"");
			}
			if (kills != BearCounter.killedBear)
				Say($"Kills counted: {kills = BearCounter.killedBear}");
			// Describes the first drawn rectangle with the current screen size, and whether
			// GUI.matrix is back to identity after the drawing.
			string shown = GUI.drawn.Count == 0 ? "gone" : $"drawn at {GUI.drawn[0]} on {Screen.width}x{Screen.height}, GUI.matrix restored: {GUI.matrix.Equals(Matrix4x4.identity)}";
			if (shown != overlay)
				Say($"Blood overlay {overlay = shown}");
			string now = $"missionfailed = {GUI_Controller.missionfailed}, missioncomplete = {GUI_Controller.missioncomplete}";
			if (now != flags)
				Say(flags = now);
		}
	}

	static void Say(string line) => Console.WriteLine($"{Time.time,6:F2}s  {line}");
}
