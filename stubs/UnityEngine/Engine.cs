// Stand-in for the engine: the host's part. Scenes registered by name, the frame loop, the plain
// physics, typed input, time, logging and the scene printed as text. It is not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Debug {
		/// <summary>
		/// Messages go to standard output here, interleaved with the program's own lines, whereas
		/// Unity writes them to its console and log.
		/// </summary>
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application {
		// The scene loads at the end of the frame.
		public static void LoadLevel(string name) { Engine.sceneToLoad = name; }
	}

	public static class Input {
		internal static HashSet<string> down = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>
		/// An axis or button absent from the typed input gives 0 or false here, whereas Unity
		/// throws an ArgumentException for one not set up in its input settings.
		/// </summary>
		public static float GetAxisRaw(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
	}

	public static class Engine {
		public const float FixedStep = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static string sceneToLoad;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static string scene { get; private set; }

		// A fresh engine: every object goes, time, input and random numbers start over.
		public static void Reset() {
			foreach (GameObject o in objects.ToArray()) destroy(o);
			toDestroy.Clear();
			touching.Clear();
			Input.down.Clear();
			Input.axes.Clear();
			sceneToLoad = scene = null;
			Time.timeScale = 1;
			Random.reset();
		}

		public static void Register(string name, Action build) { scenes[name] = build; }

		// Kept out of the scene: no scripts, no physics, not found by tag. Instantiate clones it.
		public static void MakePrefab(GameObject o) { o.prefab = true; }

		// Destroys every object not kept by DontDestroyOnLoad, builds the scene and wakes its scripts.
		public static void Load(string name) {
			if (!scenes.TryGetValue(name, out Action build)) {
				Console.WriteLine("no scene named " + name);
				return;
			}
			Console.WriteLine("scene " + name);
			foreach (GameObject o in objects.ToArray())
				if (!root(o).kept) destroy(o);
			scene = name;
			build();
			awake(objects);
		}

		// Runs frames with these buttons held, down on the first, and these axis values.
		public static void Run(int frames, IEnumerable<string> buttons = null, IDictionary<string, float> axes = null) {
			for (int i = 0; i < frames; i++) {
				Input.down = i == 0 && buttons != null ? new HashSet<string>(buttons) : new HashSet<string>();
				Input.axes = axes != null ? new Dictionary<string, float>(axes) : new Dictionary<string, float>();
				frame();
			}
		}

		static void frame() {
			// Every frame lasts FixedStep times timeScale and runs FixedUpdate exactly once. Unity
			// instead measures real frame time and runs FixedUpdate zero or more times per frame.
			Time.deltaTime = FixedStep * Time.timeScale;
			foreach (AudioSource source in components<AudioSource>())
				source.left -= Time.deltaTime;
			awake(objects);
			foreach (MonoBehaviour script in components<MonoBehaviour>().Where(s => !s.started)) {
				if (!live(script)) continue;
				script.started = true;
				call(script, "Start");
			}
			foreach (MonoBehaviour script in components<MonoBehaviour>())
				if (live(script)) call(script, "FixedUpdate");
			physics();
			foreach (MonoBehaviour script in components<MonoBehaviour>())
				if (live(script)) call(script, "Update");
			flush();
			if (sceneToLoad != null) {
				string name = sceneToLoad;
				sceneToLoad = null;
				Load(name);
				flush();
			}
		}

		// Each overlapping pair of a trigger and a character controller: OnTriggerEnter on the step
		// they begin to overlap, OnTriggerStay on every step, sent to both sides.
		static void physics() {
			// No OnTriggerExit is ever sent, unlike in Unity, and only trigger and
			// character-controller pairs get messages.
			List<Collider> all = colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider trigger in all.Where(c => c.isTrigger))
				foreach (CharacterController body in all.OfType<CharacterController>().Where(c => !c.isTrigger)) {
					if (!live(trigger) || !live(body) || !trigger.overlaps(body)) continue;
					now.Add((trigger, body));
					if (!touching.Contains((trigger, body))) send(trigger, body, "OnTriggerEnter");
					if (live(trigger) && live(body)) send(trigger, body, "OnTriggerStay");
				}
			touching = now;
		}

		static void send(Collider a, Collider b, string message) {
			foreach (MonoBehaviour script in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) call(script, message, b);
			foreach (MonoBehaviour script in b.gameObject.components.OfType<MonoBehaviour>().ToArray()) call(script, message, a);
		}

		static void awake(IEnumerable<GameObject> among) {
			foreach (MonoBehaviour script in among.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray()))
				if (!script.awoken && live(script)) {
					script.awoken = true;
					call(script, "Awake");
				}
		}

		static void call(MonoBehaviour script, string name, params object[] args) {
			Type type = script.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m))
				methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		static void flush() {
			foreach (Object o in toDestroy.ToArray()) {
				if (o is GameObject g) destroy(g);
				else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
			}
			toDestroy.Clear();
		}

		static void destroy(GameObject o) {
			foreach (Transform child in o.transform.children.ToArray()) destroy(child.gameObject);
			o.destroyed = true;
			foreach (Component c in o.components) c.destroyed = true;
			o.transform.parent = null;
			objects.Remove(o);
		}

		internal static GameObject root(GameObject o) {
			return o.transform.parent == null ? o : root(o.transform.parent.gameObject);
		}

		// Active in the hierarchy, not destroyed and not part of a prefab.
		internal static bool live(GameObject o) {
			for (Transform t = o.transform; ; t = t.parent) {
				if (t.gameObject.destroyed || !t.gameObject.active) return false;
				if (t.parent == null) return !t.gameObject.prefab;
			}
		}
		static bool live(Component c) { return !c.destroyed && live(c.gameObject); }

		static List<T> components<T>() where T : Component {
			return objects.Where(live).SelectMany(o => o.components.OfType<T>()).ToList();
		}
		internal static List<Collider> colliders() { return components<Collider>(); }

		// Clones the hierarchy; fields pointing inside the original point at the clone's copies.
		internal static GameObject clone(GameObject original) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = cloneTree(original, null, copies);
			foreach (Object c in copies.Values.OfType<Component>().Where(c => !(c is Transform)).ToArray())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object v && copies.TryGetValue(v, out Object mapped)) f.SetValue(c, mapped);
			awake(copies.Values.OfType<GameObject>());
			return copy;
		}

		static GameObject cloneTree(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
			// The copy keeps the original's name, whereas Unity's Instantiate appends "(Clone)".
			GameObject o = new GameObject(original.name) { tag = original.tag, active = original.active };
			copies[original] = o;
			copies[original.transform] = o.transform;
			o.transform.parent = parent;
			o.transform.localPosition = original.transform.localPosition;
			o.transform.rotation = original.transform.rotation;
			o.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components.Where(c => !(c is Transform))) {
				Component copy = (Component)c.copy();
				if (copy is MonoBehaviour m) m.awoken = m.started = false;
				o.components.Add(copy);
				copies[c] = copy;
			}
			foreach (Transform child in original.transform.children) cloneTree(child.gameObject, o.transform, copies);
			return o;
		}

		// The loaded scene as text, standing in for the renderer.
		public static string Picture() {
			StringBuilder text = new StringBuilder();
			foreach (GameObject o in objects.Where(o => live(o) && o.transform.parent == null)) picture(o, "", text);
			return text.ToString();
		}

		static void picture(GameObject o, string path, StringBuilder text) {
			path += o.name;
			text.Append(path + " at " + o.transform.position + " scale " + o.transform.localScale);
			foreach (Component c in o.components) {
				if (c is UI.Text t) text.Append(" text \"" + t.text + "\"");
				if (c is SkinnedMeshRenderer r) text.Append(" material " + r.material?.name);
				if (c is ParticleSystem p) text.Append(" colour " + p.startColor);
			}
			text.AppendLine();
			foreach (Transform child in o.transform.children)
				if (child.gameObject.active) picture(child.gameObject, path + "/", text);
		}
	}
}
