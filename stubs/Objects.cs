// Stand-in for the Unity engine (not the engine itself): scene objects, components and
// coroutines, as far as the game's scripts and the host's part use them. Animation and AudioSource
// only record what was played; there is no rendering, sound or physics.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>Takes a GameObject out of the scene at once: its behaviours and coroutines stop.</summary>
		public static void Destroy(Object obj) => Engine.objects.Remove(obj as GameObject);
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Component AddComponent(Type componentType) {
			var c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

		/// <summary>Calls the named method, public or not, on every behaviour of this object that has it.</summary>
		public void SendMessage(string methodName, object value) {
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b)
					Engine.Call(b, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Animation animation => gameObject.GetComponent<Animation>();
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 forward => rotation * Vector3.forward;
	}

	public class Collider : Component { }

	public class Collision {
		public readonly GameObject gameObject;
		public Collision(GameObject gameObject) { this.gameObject = gameObject; }
	}

	public class Animation : Component {
		/// <summary>The clip last asked for by Play.</summary>
		public string playing { get; private set; }
		public void Play(string animation) => playing = animation;
	}

	public class AudioSource : Component {
		/// <summary>Every clip played, in order.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void PlayOneShot(AudioClip clip) => played.Add(clip);
	}

	/// <summary>A blank placeholder: no sound data.</summary>
	public class AudioClip : Object { }

	/// <summary>A blank placeholder: no pixels.</summary>
	public class Texture : Object { }

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine {
		internal readonly IEnumerator routine;
		internal double resumeAt;
		internal Coroutine(IEnumerator routine) { this.routine = routine; }
	}

	public class MonoBehaviour : Component {
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs the routine to its first yield now; the engine's loop resumes it when its wait is over.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine(routine);
			if (Advance(c))
				coroutines.Add(c);
			return c;
		}

		internal void ResumeDue() {
			foreach (var c in coroutines.ToArray())
				if (c.resumeAt <= Time.now && !Advance(c))
					coroutines.Remove(c);
		}

		static bool Advance(Coroutine c) {
			if (!c.routine.MoveNext())
				return false;
			c.resumeAt = Time.now + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
			return true;
		}
	}
}
