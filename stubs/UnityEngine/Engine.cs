// Stand-in for the engine's frame loop and scene loading (no Unity equivalent class): the host
// registers scene builders, loads one and steps frames; components get Awake, Start, Update,
// coroutines, Invoke and OnDestroy in the order the engine gives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public class Routine { public MonoBehaviour owner; public IEnumerator body; public string methodName; public object wait; public float due; public int frame; }
		public class Pending { public MonoBehaviour owner; public string method; public float due; }

		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> pendingAwake = new List<Component>();
		internal static HashSet<Component> started = new HashSet<Component>();
		internal static List<Routine> coroutines = new List<Routine>();
		internal static List<Pending> invokes = new List<Pending>();
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static bool buildingPrefab;
		public static int frameCount;
		static string levelToLoad;

		const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Builds a prefab: objects made inside the action stay out of the frame loop.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			buildingPrefab = true;
			try { return build(); }
			finally { buildingPrefab = false; }
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyObject(go);
			objects.Clear(); touching.Clear(); pendingAwake.Clear(); started.Clear(); coroutines.Clear(); invokes.Clear(); scenes.Clear();
			levelToLoad = null;
			Application.loadedLevelName = null;
			Time.time = 0; Time.timeScale = 1;
			Input.touches.Clear();
			PlayerPrefs.Load();
			MasterServer.registered.Clear();
			Debug.log.Clear();
			Network.Reset();
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.gameObject = go;
			go.components.Add(c);
		}

		public static object Call(object target, string methodName, object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			foreach (MethodInfo m in type.GetMethods(Methods))
			{
				if (m.Name != methodName || m.GetParameters().Length != args.Length) continue;
				try { return m.Invoke(target, args); }
				catch (TargetInvocationException e)
				{
					// As the engine does, a script's exception is logged and the frame goes on.
					Debug.LogError(e.InnerException);
					Console.Error.WriteLine(e.InnerException);
					return null;
				}
			}
			return null;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string methodName)
		{
			Routine r = new Routine { owner = owner, body = body, methodName = methodName };
			if (Advance(r)) coroutines.Add(r);
			return new Coroutine();
		}

		/// <summary>Runs a coroutine to its next yield; false once it is done.</summary>
		static bool Advance(Routine r)
		{
			if (!r.body.MoveNext()) return false;
			r.wait = r.body.Current;
			r.frame = frameCount;
			if (r.wait is WaitForSeconds) r.due = Time.time + ((WaitForSeconds)r.wait).seconds;
			return true;
		}

		static bool Due(Routine r)
		{
			if (r.frame >= frameCount) return false;
			if (r.wait is WaitForSeconds) return Time.time >= r.due;
			if (r.wait is WWW) return ((WWW)r.wait).isDone;
			return true;
		}

		internal static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (!(pair.Value is Component) || pair.Value is Transform) continue;
				// Only public instance fields are copied here. Values other than engine objects,
				// arrays and generic lists are shared with the source. Unity's Instantiate also
				// copies [SerializeField] private fields, and it copies serializable class values
				// instead of sharing them.
				foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
				}
			}
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				// Awake runs here for every cloned component, even on an inactive copy, unlike
				// Unity, which waits until the object is activated.
				if (pair.Value is Component && !(pair.Value is Transform)) Awake((Component)pair.Value);
			}
			return copy;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object && map.ContainsKey((Object)value)) return map[(Object)value];
			if (value is Array)
			{
				Array array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map), i);
				return array;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			return value;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			copy.transform.rotation = source.transform.rotation;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				Attach(copy, cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parent = copy.transform;
				childCopy.transform.localPosition = child.localPosition;
			}
			return copy;
		}

		static void Awake(Component c)
		{
			if (c.gameObject.prefab || c.destroyed) return;
			Call(c, "Awake", new object[0]);
		}

		internal static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			objects.Remove(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			// OnDestroy goes only to components that have started, unlike Unity, which also calls
			// it on a component that woke but never reached Start.
			if (!(c is Transform) && !c.gameObject.prefab && started.Contains(c)) Call(c, "OnDestroy", new object[0]);
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			started.Remove(c);
			coroutines.RemoveAll(r => r.owner == c);
			invokes.RemoveAll(p => p.owner == c);
		}

		/// <summary>Sends a message to every live component of the scene, as the engine's broadcasts do.</summary>
		public static void Broadcast(string methodName, params object[] args)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.prefab && !go.destroyed) go.SendMessage(methodName, args);
			}
		}

		internal static void LoadLevel(string name)
		{
			levelToLoad = name;
		}

		static void DoLoadLevel()
		{
			string name = levelToLoad;
			levelToLoad = null;
			foreach (GameObject go in objects.ToArray())
			{
				if (go.prefab || go.keep) continue;
				Transform root = go.transform;
				while (root.parent != null) root = root.parent;
				if (!root.gameObject.keep) DestroyObject(go);
			}
			Application.loadedLevelName = name;
			scenes[name]();
		}

		public static void Load(string name)
		{
			levelToLoad = name;
			DoLoadLevel();
		}

		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		/// <summary>OnTriggerEnter and OnTriggerExit where a trigger box and another box begin or stop overlapping.</summary>
		static void Triggers()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in objects)
			{
				Collider c = go.GetComponent<Collider>();
				if (c != null && !go.prefab && go.active) colliders.Add(c);
			}
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in colliders)
			{
				if (!trigger.isTrigger) continue;
				foreach (Collider other in colliders)
				{
					// Only box bounds are compared, with no rigidbody needed, and only the
					// trigger's object hears OnTriggerEnter and OnTriggerExit. Unity needs a
					// rigidbody on one side, sends these messages to both objects and also has
					// OnTriggerStay.
					if (other != trigger && !other.isTrigger && trigger.bounds.Intersects(other.bounds)) now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in now)
			{
				if (!touching.Contains(pair)) pair.Key.gameObject.SendMessage("OnTriggerEnter", pair.Value);
			}
			foreach (KeyValuePair<Collider, Collider> pair in touching)
			{
				if (!now.Contains(pair) && pair.Key != null) pair.Key.gameObject.SendMessage("OnTriggerExit", pair.Value);
			}
			touching = now;
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.enabled && !c.destroyed && !go.prefab && go.active) yield return mb;
				}
			}
		}

		/// <summary>Advances time by one frame of the given length and runs that frame.</summary>
		public static void Step(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			frameCount++;
			foreach (Component c in pendingAwake.ToArray()) Awake(c);
			pendingAwake.Clear();
			foreach (MonoBehaviour mb in Live())
			{
				if (started.Add(mb))
				{
					object result = Call(mb, "Start", new object[0]);
					if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, null);
				}
			}
			foreach (MonoBehaviour mb in Live())
			{
				if (started.Contains(mb)) Call(mb, "Update", new object[0]);
			}
			foreach (Routine r in coroutines.ToArray())
			{
				if (!coroutines.Contains(r)) continue;
				if (r.owner.destroyed || !r.owner.gameObject.active) { coroutines.Remove(r); continue; }
				if (Due(r) && !Advance(r)) coroutines.Remove(r);
			}
			foreach (Pending p in invokes.ToArray())
			{
				if (p.due <= Time.time && invokes.Remove(p)) Call(p.owner, p.method, new object[0]);
			}
			Triggers();
			Input.Frame();
			if (levelToLoad != null) DoLoadLevel();
		}

		/// <summary>Steps frames of a tenth of a second for the given time, letting web requests finish.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += 0.1f)
			{
				Step(0.1f);
				while (coroutines.Exists(r => r.wait is WWW && !((WWW)r.wait).isDone)) System.Threading.Thread.Sleep(5);
			}
		}
	}
}
