// Stand-in for the Unity engine (not the engine itself): time, screen, GUI, player prefs, the
// terrain, and Engine, the small loop that does the engine's part of calling the behaviours.
// GUI only records what was drawn, and where on the screen.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		internal static double now;
		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
	}

	public static class Screen {
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class GUI {
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// <summary>The screen rects of the textures drawn in the current frame.</summary>
		public static readonly List<Rect> drawn = new List<Rect>();

		public static void DrawTexture(Rect position, Texture image) {
			var min = matrix.MultiplyPoint3x4(new Vector3(position.x, position.y, 0));
			var max = matrix.MultiplyPoint3x4(new Vector3(position.x + position.width, position.y + position.height, 0));
			drawn.Add(new Rect(min.x, min.y, max.x - min.x, max.y - min.y));
		}
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) => ints.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	/// <summary>A terrain from a grid of heights, heights[i, j] at x = i * cellSize, z = j * cellSize.</summary>
	public class Terrain {
		public static Terrain activeTerrain;
		readonly float[,] heights;
		readonly float cellSize;

		public Terrain(float[,] heights, float cellSize) {
			this.heights = heights;
			this.cellSize = cellSize;
		}

		/// <summary>The height at the position's x,z, bilinear between grid points; the grid's edge holds beyond it.</summary>
		public float SampleHeight(Vector3 worldPosition) {
			float fx = Math.Clamp(worldPosition.x / cellSize, 0, heights.GetLength(0) - 1);
			float fz = Math.Clamp(worldPosition.z / cellSize, 0, heights.GetLength(1) - 1);
			int i = Math.Min((int)fx, heights.GetLength(0) - 2), j = Math.Min((int)fz, heights.GetLength(1) - 2);
			float tx = fx - i, tz = fz - j;
			float near = heights[i, j] + (heights[i + 1, j] - heights[i, j]) * tx;
			float far = heights[i, j + 1] + (heights[i + 1, j + 1] - heights[i, j + 1]) * tx;
			return near + (far - near) * tz;
		}
	}

	/// <summary>The engine's part: the scene's objects and the frame loop that calls their behaviours.</summary>
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();

		/// <summary>One frame: Start once for new behaviours, then every Update, the coroutines that are due, and OnGUI.</summary>
		public static void Step(float frameTime) {
			Time.deltaTime = frameTime;
			Time.now += frameTime;
			GUI.drawn.Clear();
			foreach (var b in Behaviours())
				if (!b.started) {
					b.started = true;
					Call(b, "Start");
				}
			foreach (var b in Behaviours())
				Call(b, "Update");
			foreach (var b in Behaviours())
				b.ResumeDue();
			foreach (var b in Behaviours())
				Call(b, "OnGUI");
		}

		/// <summary>Steps frames of frameTime until seconds of game time have passed.</summary>
		public static void Run(float seconds, float frameTime) {
			for (int n = (int)Math.Round(seconds / frameTime); n > 0; n--)
				Step(frameTime);
		}

		/// <summary>Empties the scene and starts game time and the GUI afresh.</summary>
		public static void Clear() {
			objects.Clear();
			Time.now = 0;
			Time.deltaTime = 0;
			GUI.matrix = Matrix4x4.identity;
			GUI.drawn.Clear();
		}

		/// <summary>Behaviours of the objects still in the scene; one destroyed during the frame is skipped.</summary>
		static IEnumerable<MonoBehaviour> Behaviours() {
			foreach (var o in objects.ToArray())
				foreach (var c in o.components.ToArray())
					if (c is MonoBehaviour b && objects.Contains(o))
						yield return b;
		}

		internal static void Call(MonoBehaviour b, string method, params object[] args) {
			var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, Array.ConvertAll(args, a => a.GetType()), null);
			m?.Invoke(b, args);
		}
	}
}
