// Stand-in for the engine: colliders, the character controller, animation, rendering, particles,
// audio, the camera and the UI, written from what src/, the example and the tests call. It is
// not the engine: nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Bounds {
		public Vector3 center, size;
	}

	// A box around the object's position, its size scaled by the object's localScale.
	public class Collider : Component {
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);

		public Bounds bounds {
			get {
				Vector3 s = transform.localScale;
				return new Bounds { center = transform.position, size = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) };
			}
		}

		internal bool overlaps(Collider other) {
			Bounds a = bounds, b = other.bounds;
			return Math.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x
				&& Math.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y
				&& Math.Abs(a.center.z - b.center.z) * 2 < a.size.z + b.size.z;
		}
	}

	public class CharacterController : Collider {
		public bool isGrounded;

		// Adds the motion; moving down into the top of a solid collider stops on that top.
		public void Move(Vector3 motion) {
			Vector3 from = transform.position, to = from + motion;
			Bounds me = bounds;
			isGrounded = false;
			if (motion.y < 0)
				foreach (Collider solid in Engine.colliders()) {
					Bounds b = solid.bounds;
					float top = b.center.y + b.size.y / 2;
					if (solid != this && !solid.isTrigger && from.y >= top && to.y - me.size.y / 2 < top
						&& Math.Abs(to.x - b.center.x) * 2 < me.size.x + b.size.x && Math.Abs(to.z - b.center.z) * 2 < me.size.z + b.size.z) {
						to.y = top + me.size.y / 2;
						isGrounded = true;
					}
				}
			transform.position = to;
		}
	}

	public class Animator : Component {
		public Dictionary<string, object> parameters;
		void set(string name, object value) { (parameters ??= new Dictionary<string, object>())[name] = value; }
		public void SetFloat(string name, float value) { set(name, value); }
		public void SetBool(string name, bool value) { set(name, value); }
		public void SetTrigger(string name) { set(name, true); }
	}

	public class Material : Object {
		public Material(string name) { this.name = name; }
	}

	public class SkinnedMeshRenderer : Component {
		public Material material;
		Dictionary<int, float> weights;
		public void SetBlendShapeWeight(int index, float weight) { (weights ??= new Dictionary<int, float>())[index] = weight; }
		public float GetBlendShapeWeight(int index) { return weights != null && weights.TryGetValue(index, out float w) ? w : 0; }
	}

	public class ParticleSystem : Component {
		public Color startColor = new Color(1, 1, 1);
		public void Play() { }
		public void Stop() { }
	}

	public class AudioClip : Object {
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	// Plays its clip for the clip's length in game time.
	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		internal AudioClip playing;
		internal float left;

		public bool isPlaying { get { return left > 0; } }

		public void Play() {
			if (!isPlaying || playing != clip) Debug.Log("sound " + clip.name);
			playing = clip;
			left = clip.length;
		}

		public void Stop() { left = 0; }
	}

	public class Camera : Component {
		// The camera on the active object tagged "MainCamera".
		public static Camera main {
			get { return Array.Find(GameObject.FindGameObjectsWithTag("MainCamera"), o => o.GetComponent<Camera>() != null)?.GetComponent<Camera>(); }
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}

	public class Image : Component { }
}
