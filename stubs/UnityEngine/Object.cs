// Stand-in for the engine: objects, components and the transform hierarchy, written from what
// src/, the example and the tests call. It is not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		// A destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			return alive(a) ? alive(b) && ReferenceEquals(a, b) : !alive(b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal Object copy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) { return Engine.clone((GameObject)original); }
		public static void Destroy(Object o) { Engine.toDestroy.Add(o); }
		/// <summary>
		/// This marks the hierarchy's root. Unity acts only on root objects and warns for the
		/// others.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { Engine.root(o is Component c ? c.gameObject : (GameObject)o).kept = true; }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool active = true, prefab, kept;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public void SetActive(bool value) { active = value; }

		/// <summary>
		/// Awake runs later, when the engine wakes scripts on load or on the next frame, whereas
		/// Unity runs it inside AddComponent.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : class {
			foreach (Component c in components)
				if (c is T t) return t;
			return null;
		}

		public static GameObject Find(string name) {
			return Engine.objects.Find(o => o.name == name && Engine.live(o));
		}

		// Active objects in the scene only: prefabs and inactive objects are not found.
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			// An undefined tag simply finds nothing here, whereas Unity throws a UnityException.
			return Engine.objects.FindAll(o => o.tag == tag && Engine.live(o)).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() where T : class {
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
				if (found == null && child.gameObject.active) found = child.GetComponentInChildren<T>();
			return found;
		}

		public T GetComponentInParent<T>() where T : class {
			T found = GetComponent<T>();
			return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T>();
		}
	}

	// Scripts: the engine calls their Awake, Start, FixedUpdate, Update, OnTriggerEnter and
	// OnTriggerStay where they declare them.
	public class MonoBehaviour : Component {
		internal bool awoken, started;
	}

	public class Transform : Component {
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return _parent; }
			set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
		}

		// Parent rotation and scale are ignored.
		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Vector3 forward {
			set {
				Vector3 f = Vector3.Normalize(value);
				rotation = Quaternion.Euler(-MathF.Asin(f.y) * 180 / MathF.PI, MathF.Atan2(f.x, f.z) * 180 / MathF.PI, 0);
			}
		}

		// By name, or by a path such as "witch_mesh/meshes/HeadGear_001"; inactive children count.
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/'))
				if ((t = t?.children.Find(c => c.gameObject.name == part)) == null) return null;
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 TransformDirection(Vector3 v) { return rotation.rotate(v); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored, whereas Unity adds the required component.
		/// </summary>
		public RequireComponent(Type type) { }
	}
}
