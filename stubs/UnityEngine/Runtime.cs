// Stand-in for UnityEngine's input, camera, collider and physics queries, rendering data,
// resources, level loading, settings, web requests and the on-screen keyboard. No rendering and
// no physics engine: a camera is a plain orthographic mapping, a collider a box around its transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static List<Touch> touches = new List<Touch>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		/// <summary>Puts a finger's touch into the next frame, as the host types it.</summary>
		public static void SetTouch(int fingerId, TouchPhase phase, float x, float y)
		{
			touches.RemoveAll(t => t.fingerId == fingerId);
			touches.Add(new Touch { fingerId = fingerId, phase = phase, position = new Vector2(x, y) });
		}

		/// <summary>After a frame: lifted fingers go, the others stay still.</summary>
		internal static void Frame()
		{
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++)
			{
				Touch t = touches[i];
				t.phase = TouchPhase.Stationary;
				touches[i] = t;
			}
		}
	}

	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
		public float distance;
	}

	/// <summary>Orthographic: a screen point maps to the camera's position plus its offset from the
	/// screen centre over pixelsPerUnit; a top-down camera maps screen y to world z and looks down.</summary>
	public class Camera : Behaviour
	{
		public static Camera main;
		public float pixelsPerUnit = 1;
		public bool topDown;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float x = (p.x - Screen.width / 2) / pixelsPerUnit, y = (p.y - Screen.height / 2) / pixelsPerUnit;
			return transform.position + (topDown ? new Vector3(x, -p.z, y) : new Vector3(x, y, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 d = w - transform.position;
			if (topDown) return new Vector3(d.x * pixelsPerUnit + Screen.width / 2, d.z * pixelsPerUnit + Screen.height / 2, -d.y);
			return new Vector3(d.x * pixelsPerUnit + Screen.width / 2, d.y * pixelsPerUnit + Screen.height / 2, d.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), topDown ? -Vector3.up : Vector3.forward);
		}
	}

	/// <summary>A box of size (scaled by the transform) centred on the transform.</summary>
	public class Collider : Component
	{
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.localScale;
				Vector3 half = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) / 2;
				return new Bounds { min = transform.position - half, max = transform.position + half };
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Bounds b = bounds;
			float near = 0, far = maxDistance;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-6f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			hit.collider = this;
			hit.distance = near;
			hit.point = ray.origin + ray.direction * near;
			return true;
		}
	}

	public struct Bounds
	{
		public Vector3 min, max;
		public bool Intersects(Bounds o) { return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Engine.objects)
			{
				Collider c = go.GetComponent<Collider>();
				RaycastHit h;
				if (c == null || go.prefab || !go.active || c.isTrigger || !c.Raycast(ray, out h, Mathf.Infinity)) continue;
				if (!found || h.distance < hit.distance) hit = h;
				found = true;
			}
			return found;
		}
	}

	public class Material
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
		public void SetColor(string property, Color color) { colors[property] = color; }
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class AsyncOperation { }

	public static class Resources
	{
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Application
	{
		public static string loadedLevelName;
		/// <summary>Loads at the end of the frame: the scene is cleared but for DontDestroyOnLoad objects.</summary>
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
	}

	/// <summary>Kept in a file between runs where the host names one, as on a device; else in memory.</summary>
	public static class PlayerPrefs
	{
		public static Dictionary<string, object> values = new Dictionary<string, object>();
		public static string file;
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) ? (string)v : defaultValue; }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) ? (int)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; Save(); }
		public static void SetInt(string key, int value) { values[key] = value; Save(); }

		/// <summary>A line a key: key, tab, i or s for the type, tab, value.</summary>
		static void Save()
		{
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values) lines.Add(pair.Key + "\t" + (pair.Value is int ? "i" : "s") + "\t" + pair.Value);
			System.IO.File.WriteAllLines(file, lines);
		}

		internal static void Load()
		{
			values.Clear();
			if (file == null || !System.IO.File.Exists(file)) return;
			foreach (string line in System.IO.File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				values[parts[0]] = parts[1] == "i" ? (object)int.Parse(parts[2]) : parts[2];
			}
		}
		public static bool HasKey(string key) { return values.ContainsKey(key); }
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// <summary>A real HTTP POST of the form; a coroutine yielding it waits until it is done.</summary>
	public class WWW
	{
		static HttpClient client = new HttpClient();
		Task<string> request;

		public WWW(string url, WWWForm form)
		{
			request = Post(url, form);
		}

		static async Task<string> Post(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				return await response.Content.ReadAsStringAsync();
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
				return "";
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return isDone ? request.Result : ""; } }
	}

	/// <summary>The host types the text (Type) and so closes the keyboard.</summary>
	public class iPhoneKeyboard
	{
		public static iPhoneKeyboard current;
		public bool active = true;
		public bool wasCanceled;
		public string text = "";

		public static iPhoneKeyboard Open(string text)
		{
			current = new iPhoneKeyboard { text = text };
			return current;
		}

		public static bool Type(string text)
		{
			if (current == null || !current.active) return false;
			current.text = text;
			current.active = false;
			return true;
		}
	}

	public static class MasterServer
	{
		public static List<string> registered = new List<string>();
		public static void RegisterHost(string gameTypeName, string gameName, string comment) { registered.Add(gameTypeName + "/" + gameName + "/" + comment); }
	}
}
