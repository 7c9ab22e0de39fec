// Stand-in for the UnityEngine scene objects (Object, GameObject, Component, Behaviour, Transform):
// a plain object tree with no rendering; the frame loop lives in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			GameObject copy = Engine.Clone(GameObjectOf(original));
			if (original is Component) return copy.GetComponent(original.GetType());
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			GameObject go = GameObjectOf(copy);
			go.transform.position = position;
			go.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject) Engine.DestroyObject((GameObject)obj);
			else if (obj is Component) Engine.DestroyComponent((Component)obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObjectOf(obj).keep = true;
		}

		public override string ToString() { return name; }

		/// <summary>The GameObject itself, or the one a component sits on.</summary>
		static GameObject GameObjectOf(Object obj) { return obj is Component ? ((Component)obj).gameObject : (GameObject)obj; }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep;
		public bool prefab;
		public int layer;
		public bool active = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			prefab = Engine.buildingPrefab;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : class { return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => c as T).ToArray(); }

		/// <summary>
		/// Components on inactive child objects are included here. Unity's GetComponentsInChildren
		/// with no arguments skips inactive GameObjects.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Engine.Attach(this, c);
			Engine.pendingAwake.Add(c);
			return c;
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects) if (go.name == name && !go.prefab && go.active) return go;
			return null;
		}

		public void SendMessage(string methodName, params object[] args)
		{
			foreach (Component c in components.ToArray()) Engine.Call(c, methodName, args);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public NetworkView networkView { get { return gameObject.GetComponent<NetworkView>(); } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, new object[0]), methodName);
		}

		public void StopCoroutine(string methodName) { Engine.coroutines.RemoveAll(r => r.owner == this && r.methodName == methodName); }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time }); }

		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Coroutine { }

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// Here, localEulerAngles and rotation are separate fields that never affect each other. In
		/// Unity, both read and write the same orientation.
		/// </summary>
		public Vector3 localEulerAngles;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			// World position is the sum of the parents' local positions, and parent rotation and
			// scale are ignored. Unity applies the parent's full transform, so the two agree only
			// under unrotated, unscaled parents.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

	}
}
