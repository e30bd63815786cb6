// Stand-in for the game engine (UnityEngine): objects, components, scenes and the frame loop, with
// only the members that the game, example/ and tests/ call. The host registers scene builders and
// steps frames; messages (Awake, OnEnable, Start, Update, OnTriggerEnter) are sent by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Deep copy of the object, its children and components; fields that point inside the
		/// copied tree point into the copy. The copy is in the scene and wakes at once.
		/// </summary>
		public static GameObject Instantiate(GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, map);
			foreach(Object each in map.Values)
				for(Type type = each.GetType(); type != typeof(Object); type = type.BaseType)
					foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if(field.GetValue(each) is Object value && map.TryGetValue(value, out Object mapped))
							field.SetValue(each, mapped);
			Engine.Wake(copy);
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.eulerAngles = original.transform.eulerAngles;
			foreach(Component each in original.components.Skip(1)) {
				Component clone = (Component)each.MemberwiseClone();
				copy.components.Add(clone);
				map[each] = clone;
			}
			foreach(Transform child in original.transform.children)
				Copy(child.gameObject, map).transform.Attach(copy.transform);
			return copy;
		}

		/// <summary>A component, or a whole object with its children (OnDestroy for those awoken); after t seconds if given.</summary>
		public static void Destroy(Object obj, float t = 0f) {
			if(t > 0f)
				Engine.timers.Add((Engine.time + t, () => Destroy(obj)));
			else if(obj is GameObject go) {
				foreach(MonoBehaviour each in Engine.Tree(go, false).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(each => each.awoken).ToArray())
					Engine.Send(each, "OnDestroy");
				go.transform.Attach(null);
			}
			else if(obj is Component component)
				component.gameObject.components.Remove(component);
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf { get; internal set; } = true;

		/// <summary>New objects stand at the scene's root.</summary>
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.roots.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			if(activeSelf == value)
				return;
			activeSelf = value;
			Transform root = transform;
			while(root.parent != null)
				root = root.parent;
			if(value && Engine.roots.Contains(root.gameObject))
				Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T[] GetComponentsInChildren<T>() where T : Component => Engine.Tree(gameObject, false).SelectMany(each => each.components.OfType<T>()).ToArray();
	}

	/// <summary>World position is the parent's position plus the local one (no parent rotation or scale).</summary>
	public class Transform : Component {
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 world = position;
				Attach(value);
				position = world;
			}
		}

		/// <summary>Moves this under another parent; null takes it out of the scene.</summary>
		internal void Attach(Transform value) {
			if(_parent != null)
				_parent.children.Remove(this);
			else
				Engine.roots.Remove(gameObject);
			_parent = value;
			value?.children.Add(this);
		}

		public void Translate(Vector3 translation) {
			localPosition += translation;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void Invoke(string methodName, float time) {
			Engine.timers.Add((Engine.time + time, () => Engine.Send(this, methodName)));
		}
	}

	/// <summary>The host's side of the engine: scene builders, the start and the frame step.</summary>
	public static class Engine {
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<(float at, Action action)> timers = new List<(float, Action)>();
		internal static float time;
		internal static string next;
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>What a new start of the app does: prefs read anew, nobody signed in, the first scene.</summary>
		public static void Boot(string scene) {
			PlayerPrefs.values = null;
			Social.Active = new Social.Local();
			Load(scene);
		}

		/// <summary>Takes a built object out of the scene: it never wakes or updates until copied.</summary>
		public static void Prefab(GameObject go) {
			roots.Remove(go);
		}

		static void Load(string scene) {
			roots.Clear();
			timers.Clear();
			touching.Clear();
			DOTween.tweens.Clear();
			time = 0f;
			scenes[scene]();
			foreach(GameObject each in roots.ToArray())
				Wake(each);
		}

		/// <summary>Awake (once) and OnEnable for every active object of the branch.</summary>
		internal static void Wake(GameObject go) {
			foreach(MonoBehaviour each in Tree(go, true).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray()) {
				if(!each.awoken) {
					each.awoken = true;
					Send(each, "Awake");
				}
				if(each.enabled)
					Send(each, "OnEnable");
			}
		}

		/// <summary>The object and its children, or only those active in the hierarchy.</summary>
		internal static IEnumerable<GameObject> Tree(GameObject go, bool active) {
			if(active && !go.activeInHierarchy)
				return Enumerable.Empty<GameObject>();
			return new[] { go }.Concat(go.transform.children.ToArray().SelectMany(child => Tree(child.gameObject, active)));
		}

		internal static void Send(MonoBehaviour target, string message, params object[] args) {
			(Type, string) key = (target.GetType(), message);
			if(!messages.TryGetValue(key, out MethodInfo method))
				messages[key] = method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		/// <summary>One frame: Starts, Updates, tweens, timers (Invoke, delayed Destroy), triggers, scene change.</summary>
		public static void Frame() {
			List<GameObject> active = roots.ToArray().SelectMany(each => Tree(each, true)).ToList();
			List<MonoBehaviour> live = active.SelectMany(each => each.components.OfType<MonoBehaviour>()).Where(each => each.enabled).ToList();
			foreach(MonoBehaviour each in live.Where(each => !each.started)) {
				each.started = true;
				Send(each, "Start");
			}
			foreach(MonoBehaviour each in live)
				Send(each, "Update");
			DOTween.Step(Time.deltaTime);
			time += Time.deltaTime;
			foreach((float at, Action action) timer in timers.Where(each => each.at <= time).ToList()) {
				timers.Remove(timer);
				timer.action();
			}
			Triggers(active.SelectMany(each => each.components.OfType<BoxCollider>()).ToList());
			if(next != null) {
				string scene = next;
				next = null;
				Load(scene);
			}
		}

		/// <summary>OnTriggerEnter on both sides when two boxes start to overlap.</summary>
		static void Triggers(List<BoxCollider> boxes) {
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for(int i = 0; i < boxes.Count; i++)
				for(int j = i + 1; j < boxes.Count; j++) {
					BoxCollider a = boxes[i], b = boxes[j];
					Vector3 distance = a.Center() - b.Center(), reach = a.Half() + b.Half();
					if(Mathf.Abs(distance.x) >= reach.x || Mathf.Abs(distance.y) >= reach.y || Mathf.Abs(distance.z) >= reach.z)
						continue;
					now.Add((a, b));
					if(touching.Contains((a, b)))
						continue;
					foreach(MonoBehaviour each in a.gameObject.components.OfType<MonoBehaviour>().ToArray())
						Send(each, "OnTriggerEnter", b);
					foreach(MonoBehaviour each in b.gameObject.components.OfType<MonoBehaviour>().ToArray())
						Send(each, "OnTriggerEnter", a);
				}
			touching = now;
		}
	}
}
