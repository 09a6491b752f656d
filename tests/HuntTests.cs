/*
 * Drives each animal script through Engine frames and checks what it does: patrol routes, pauses
 * and speeds, charges, kills, trigger hits and the blood overlay. Spawn builds an animal by
 * reflecting over its script's public fields, giving every Transform field a point from Places set
 * on the sloped terrain. AssertPatrol and AssertCharge hold the checks that several tests share.
 * xUnit creates a new HuntTests for each test, so the constructor's resets run before every one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the five animal scripts, played through the stand-in's frame loop as the engine
/// would. The scripts share static state, so every test starts from a cleared scene and reset
/// statics.
/// </summary>
public class HuntTests {
	const float Frame = 0.05f;
	/// <summary>
	/// Positions keyed by field name; Spawn looks up every Transform field other than myTransform
	/// here, so a name missing from this table throws KeyNotFoundException. The route is a square
	/// of side 15 from (30, 45); player and target share one point.
	/// </summary>
	static readonly Dictionary<string, Vector3> Places = new Dictionary<string, Vector3> {
		["starttarget"] = new Vector3(30, 0, 45), ["target2"] = new Vector3(45, 0, 45),
		["target3"] = new Vector3(45, 0, 60), ["target4"] = new Vector3(30, 0, 60),
		["player"] = new Vector3(30, 0, 100), ["target"] = new Vector3(30, 0, 100),
	};

	public HuntTests() {
		Engine.Clear();
		// Clearing PlayerPrefs leaves "sound" unset, and the tests then expect no roar;
		// AssertCharge sets it to 1.
		PlayerPrefs.DeleteAll();
		Screen.SetResolution(1024, 768, false);
		GUI_Controller.start = GUI_Controller.gamegui = GUI_Controller.missioncomplete = GUI_Controller.missionfailed = false;
		Hit_Body.killedname = null;
		BearCounter.killedBear = 0;
		FPSInputController.gunfire = false;
		// A slope, so that the height differs at every x,z.
		var heights = new float[121, 121];
		for (int i = 0; i <= 120; i++)
			for (int j = 0; j <= 120; j++)
				heights[i, j] = 0.1f * i + 0.05f * j;
		Terrain.activeTerrain = new Terrain(heights, 1);
	}

	static T Spawn<T>(string name, float x, float z) where T : MonoBehaviour => (T)Spawn(typeof(T), name, x, z);

	/// <summary>Builds an animal as the Inspector would: its transform, route, player, clips and texture.</summary>
	static MonoBehaviour Spawn(Type script, string name, float x, float z) {
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, z);
		go.AddComponent<Animation>();
		go.AddComponent<AudioSource>();
		var animal = (MonoBehaviour)go.AddComponent(script);
		foreach (var field in script.GetFields()) {
			if (field.Name == "myTransform")
				field.SetValue(animal, go.transform);
			else if (field.FieldType == typeof(Transform)) {
				var place = new GameObject(field.Name).transform;
				place.position = Places[field.Name] + new Vector3(0, Terrain.activeTerrain.SampleHeight(Places[field.Name]), 0);
				field.SetValue(animal, place);
			} else if (field.FieldType == typeof(AudioClip))
				field.SetValue(animal, new AudioClip { name = field.Name });
			else if (field.FieldType == typeof(Texture))
				field.SetValue(animal, new Texture());
		}
		return animal;
	}

	/// <summary>
	/// The tag is a parameter so that a test can pass an untagged object that is not a bullet.
	/// </summary>
	static GameObject Bullet(string tag = "Bullet") {
		var bullet = new GameObject("Bullet") { tag = tag };
		bullet.AddComponent<Collider>();
		return bullet;
	}

	static string Playing(MonoBehaviour animal) => animal.animation.playing;

	/// <summary>
	/// Horizontal distance only, since y follows the terrain; e.g. (3, 7, 4) and (0, 0, 0) are 5
	/// apart.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, 0, a.z - b.z).magnitude;

	/// <summary>Plays one round of a patrol: the stops with their animations and pauses, each leg's speed, and the terrain under every step.</summary>
	static void AssertPatrol(MonoBehaviour animal, string walk, string[] stops, float[] pauses, float[] speeds) {
		dynamic script = animal;
		GUI_Controller.start = true;
		var states = new List<string>();
		var times = new List<float>();
		var measured = new float[5];
		for (int n = 0; n < 2000 && states.Count < 16; n++) {
			var before = animal.transform.position;
			// The leg is read before the step, so a frame that changes leg is left out of the
			// speed measurement.
			float leg = script.number;
			Engine.Step(Frame);
			var now = animal.transform.position;
			// Each step must leave y at the terrain height under the previous position plus 0.125,
			// not the height under the new one.
			Assert.Equal(Terrain.activeTerrain.SampleHeight(before) + 0.125, now.y, 0.0001);
			if (Playing(animal) == walk && leg == script.number)
				measured[(int)leg] = Flat(now, before) / Frame;
			string state = Playing(animal) + " " + script.number;
			if (states.Count == 0 || states[^1] != state) {
				states.Add(state);
				times.Add(Time.time);
			}
		}
		var expected = new List<string>();
		for (int i = 0; i < 5; i++)
			expected.AddRange(new[] { $"{walk} {i}", $"{stops[i]} {i}", $"{stops[i]} {(i == 4 ? 1 : i + 1)}" });
		expected.Add($"{walk} 1");
		Assert.Equal(expected, states);
		for (int i = 0; i < 5; i++) {
			// The pause runs from the stop animation starting to the leg number changing; 0.06
			// allows one 0.05 s frame of slack.
			Assert.Equal(pauses[i], times[3 * i + 2] - times[3 * i + 1], 0.06);
			Assert.Equal(speeds[i], measured[i], 0.01);
		}
	}

	/// <summary>Plays a charge to its attack: the run's speed, the reach, one roar, the overlay, and failure 1.5 s later.</summary>
	static void AssertCharge(MonoBehaviour tiger, Transform player, float reach, float speed) {
		PlayerPrefs.SetInt("sound", 1);
		// Without gamegui a tiger at its reach never attacks, as AtItsReachATigerAttacks... shows.
		GUI_Controller.gamegui = true;
		// Bounded at 400 frames, 20 s, so a tiger that never attacks fails the test rather than
		// looping forever.
		for (int n = 0; Playing(tiger) != "Attack"; n++) {
			Assert.True(n < 400, "no attack");
			var before = tiger.transform.position;
			Engine.Step(Frame);
			if (Playing(tiger) == "Run")
				Assert.Equal(speed, Flat(tiger.transform.position, before) / Frame, 0.01);
		}
		Assert.InRange((player.position - tiger.transform.position).magnitude, reach - 1, reach);
		Assert.Single(GUI.drawn);
		Engine.Run(1.4f, Frame);
		Assert.False(GUI_Controller.missionfailed);
		Engine.Run(0.2f, Frame);
		Assert.True(GUI_Controller.missionfailed);
		Assert.Equal(new[] { "playersound" }, tiger.audio.played.ConvertAll(clip => clip.name));
	}

	[Fact]
	public void StagPatrolsItsFourWaypoints() {
		var stag = Spawn<Stag_Controller>("Stag", 30, 30);
		AssertPatrol(stag, "walk", new[] { "idle2_", "idle1_", "idle1_", "idle2_", "idle1_" }, new[] { 2f, 2, 2, 2, 2 }, new[] { 3f, 3, 3, 3, 3 });
	}

	[Fact]
	public void ZebraPatrolsAtItsOwnSpeedAndPauses() {
		var zebra = Spawn<ZebraController_1>("Zebra", 30, 30);
		AssertPatrol(zebra, "walk", new[] { "idleBreathe", "idleBreathe", "idleEat", "idleEat", "idleBreathe" }, new[] { 3f, 4, 2, 2, 4 }, new[] { 6f, 6, 6, 6, 3 });
	}

	[Fact]
	public void TigerPatrolsThenChargesThePlayerOnceGunfireIsSeen() {
		var tiger = Spawn<TigerController3>("Tiger", 30, 30);
		AssertPatrol(tiger, "Walk", new[] { "Hiss", "Idle", "Hiss", "Idle", "Hiss" }, new[] { 3f, 4, 2, 2, 4 }, new[] { 6f, 6, 6, 6, 3 });
		// Gunfire is up for a single frame only, yet the tiger goes on to charge, so one frame of
		// it is enough.
		FPSInputController.gunfire = true;
		Engine.Step(Frame);
		FPSInputController.gunfire = false;
		AssertCharge(tiger, tiger.player, 5, 10);
	}

	[Fact]
	public void SleepingTigerWakesOnGunfireAndChargesInPlay() {
		var tiger = Spawn<TigerScript1>("Tiger", 30, 30);
		Engine.Run(1, Frame);
		Assert.Equal("Idle", Playing(tiger));
		FPSInputController.gunfire = true;
		// The shot names another animal, yet the gunfire alone turns the sleeping tiger to "Hiss"
		// before play.
		Hit_Body.killedname = "Stag";
		Engine.Step(Frame);
		Assert.Equal("Hiss", Playing(tiger));
		GUI_Controller.start = true;
		// In play it hisses about 1.5 s: still "Hiss" at 1.5 s, running by 1.8 s.
		Engine.Run(1.5f, Frame);
		Assert.Equal("Hiss", Playing(tiger));
		Engine.Run(0.3f, Frame);
		Assert.Equal("Run", Playing(tiger));
		// A bullet that hits its body pauses the charge for 1.5 s.
		tiger.gameObject.SendMessage("OnCollisionEnter", new Collision(Bullet()));
		var at = tiger.transform.position;
		Engine.Run(1.4f, Frame);
		Assert.Equal("Hiss", Playing(tiger));
		Assert.Equal(0, Flat(at, tiger.transform.position), 0.0001);
		Engine.Run(0.3f, Frame);
		Assert.Equal("Run", Playing(tiger));
		AssertCharge(tiger, tiger.target, 8, 10);
	}

	[Fact]
	public void StandingTigerStaysWhereItIsPlaced() {
		var tiger = Spawn<TigerController2>("Tiger", 30, 30);
		GUI_Controller.start = GUI_Controller.gamegui = FPSInputController.gunfire = true;
		Engine.Run(5, Frame);
		Assert.Equal(0, Flat(tiger.transform.position, new Vector3(30, 0, 30)), 0.0001);
	}

	[Theory]
	[InlineData(typeof(Stag_Controller), 1)]
	[InlineData(typeof(ZebraController_1), 1)]
	[InlineData(typeof(TigerController3), 1)]
	[InlineData(typeof(TigerScript1), 1)]
	[InlineData(typeof(TigerController2), -1)]
	public void BeforePlayAnAnimalOnlyFollowsTheTerrain(Type script, float side) {
		var animal = Spawn(script, "Animal", 30, 30);
		// Lifted far above the ground and stretched; without start the script only brings it down
		// to the terrain, keeping x and z.
		animal.transform.position = new Vector3(30, 50, 30);
		animal.transform.localScale = new Vector3(1, 8, 1);
		Engine.Run(3, Frame);
		var at = animal.transform.position;
		// side is the expected offset from the terrain: -1 for TigerController2, 1 for the others.
		Assert.Equal(new Vector3(30, Terrain.activeTerrain.SampleHeight(at) + side, 30), at);
	}

	[Theory]
	[InlineData(typeof(Stag_Controller), "die", true)]
	[InlineData(typeof(ZebraController_1), "death", true)]
	[InlineData(typeof(TigerController3), "Death", true)]
	[InlineData(typeof(TigerController2), "Death", true)]
	[InlineData(typeof(TigerScript1), "Death", false)]
	public void AShotThatNamesTheAnimalKillsItAndCountsOnce(Type script, string death, bool inPlay) {
		var animal = Spawn(script, "Animal", 30, 30);
		// inPlay is false only for TigerScript1, whose kill is therefore tested before play.
		GUI_Controller.start = inPlay;
		FPSInputController.gunfire = true;
		Hit_Body.killedname = "Other";
		Engine.Run(0.5f, Frame);
		Assert.Equal(0, BearCounter.killedBear);
		Assert.NotEqual(death, Playing(animal));
		Hit_Body.killedname = "Animal";
		Engine.Step(Frame);
		var at = animal.transform.position;
		// The shot keeps naming the animal through 3 s of play, yet it must count once and stay
		// where it died.
		GUI_Controller.start = true;
		Engine.Run(3, Frame);
		Assert.Equal(death, Playing(animal));
		Assert.Equal(1, BearCounter.killedBear);
		Assert.Equal(at, animal.transform.position);
		Assert.Equal(script == typeof(Stag_Controller) ? 1 : 0, animal.audio.played.Count);
	}

	[Theory]
	[InlineData(typeof(Stag_Controller))]
	[InlineData(typeof(ZebraController_1))]
	[InlineData(typeof(TigerController3))]
	[InlineData(typeof(TigerController2))]
	[InlineData(typeof(TigerScript1))]
	public void OnlyABulletInTheTriggerFailsTheMissionOneSecondLater(Type script) {
		var animal = Spawn(script, "Animal", 30, 30);
		GUI_Controller.missioncomplete = true;
		Engine.Step(Frame);
		var stick = Bullet("Untagged");
		// An untagged object enters the trigger and a tagged bullet hits the body: the first
		// stays, the second is removed, and neither sets triggerenter or fails the mission.
		animal.gameObject.SendMessage("OnTriggerEnter", stick.GetComponent<Collider>());
		var body = Bullet();
		animal.gameObject.SendMessage("OnCollisionEnter", new Collision(body));
		Engine.Run(2, Frame);
		Assert.Contains(stick, Engine.objects);
		Assert.DoesNotContain(body, Engine.objects);
		Assert.False((bool)script.GetField("triggerenter").GetValue(null));
		Assert.False(GUI_Controller.missionfailed);
		var bullet = Bullet();
		// The tagged bullet is gone within the SendMessage call, before any step.
		animal.gameObject.SendMessage("OnTriggerEnter", bullet.GetComponent<Collider>());
		Assert.DoesNotContain(bullet, Engine.objects);
		Assert.True((bool)script.GetField("triggerenter").GetValue(null));
		Engine.Run(0.9f, Frame);
		Assert.False(GUI_Controller.missionfailed);
		Engine.Run(0.2f, Frame);
		Assert.True(GUI_Controller.missionfailed);
		Assert.False(GUI_Controller.missioncomplete);
	}

	[Fact]
	public void TheOverlayIsDrawnCentredOnTheRealScreen() {
		Screen.SetResolution(1920, 1080, false);
		// Spawned 3 units from the player at (30, 100), already within reach, so the first frame
		// attacks and draws.
		Spawn<TigerController3>("Tiger", 30, 97);
		GUI_Controller.start = GUI_Controller.gamegui = FPSInputController.gunfire = true;
		Engine.Step(Frame);
		// The rectangle is centred: (1920 - 1125) / 2 = 397.5 and (1080 - 703.125) / 2 = 188.4375.
		Assert.Equal(new[] { new Rect(397.5f, 188.4375f, 1125, 703.125f) }, GUI.drawn);
		Assert.Equal(Matrix4x4.identity, GUI.matrix);
	}

	[Theory]
	[InlineData(typeof(TigerController3))]
	[InlineData(typeof(TigerScript1))]
	public void AtItsReachATigerAttacksOnlyWithTheGameScreenUpAndRoarsOnlyWithSoundOn(Type script) {
		var tiger = Spawn(script, "Tiger", 30, 80);
		GUI_Controller.start = FPSInputController.gunfire = true;
		Engine.Run(5, Frame);
		var at = tiger.transform.position;
		Engine.Run(3, Frame);
		// Without gamegui the tiger holds at its reach still playing "Run", draws nothing and
		// fails nothing.
		Assert.Equal(at, tiger.transform.position);
		Assert.Equal("Run", Playing(tiger));
		Assert.Empty(GUI.drawn);
		Assert.False(GUI_Controller.missionfailed);
		GUI_Controller.gamegui = true;
		Engine.Step(Frame);
		Assert.Equal("Attack", Playing(tiger));
		Assert.Empty(tiger.audio.played);
	}

	[Theory]
	[InlineData(typeof(TigerController3))]
	[InlineData(typeof(TigerScript1))]
	public void ATigerKilledDuringItsAttackFailsNothing(Type script) {
		var tiger = Spawn(script, "Tiger", 30, 90);
		GUI_Controller.start = GUI_Controller.gamegui = FPSInputController.gunfire = true;
		for (int n = 0; n < 100 && Playing(tiger) != "Attack"; n++)
			Engine.Step(Frame);
		Assert.Single(GUI.drawn);
		Hit_Body.killedname = "Tiger";
		// 3 s is well past the 1.5 s after which an attack would otherwise fail the mission.
		Engine.Run(3, Frame);
		Assert.Equal("Death", Playing(tiger));
		Assert.Empty(GUI.drawn);
		Assert.False(GUI_Controller.missionfailed);
	}
}
