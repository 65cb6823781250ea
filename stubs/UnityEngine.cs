// Plain stand-in for the Unity engine and its UI: only the members that the game's scripts use, in plain
// C#, with no rendering and no physics. Engine is the host's side of it: it loads a scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object counts as null.
		public static implicit operator bool (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			return ReferenceEquals (a, b) || (!a && !b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object o)
		{
			return base.Equals (o);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Takes effect at once: the object and its components count as null right away and leave
		/// the scene lists, whereas Unity destroys objects only at the end of the current frame.
		/// </summary>
		public static void Destroy (Object o)
		{
			if (!o)
				return;
			o.destroyed = true;
			if (o is Component part) {
				part.gameObject.components.Remove (part);
				return;
			}
			GameObject g = (GameObject)o;
			GameObject.scene.Remove (g);
			foreach (Component c in g.components)
				c.destroyed = true;
			foreach (Transform child in g.transform.children.ToArray ())
				Destroy (child.gameObject);
		}

		/// <summary>
		/// Copies only the root's components, each shallowly through MemberwiseClone, and no child
		/// objects; Unity's Instantiate copies the whole hierarchy under the original.
		/// </summary>
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject (original.name + "(Clone)");
			copy.tag = original.tag;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component part in original.components.Where (c => !(c is Transform)))
				copy.Attach ((Component)part.MemberwiseClone ());
			return copy;
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			return GameObject.scene.Where (g => g.activeInHierarchy).SelectMany (g => g.components).Where (type.IsInstanceOfType).ToArray ();
		}

		public static Object FindObjectOfType (Type type)
		{
			return FindObjectsOfType (type).FirstOrDefault ();
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		public Transform transform;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			AddComponent<Transform> ();
			scene.Add (this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts when
		/// its active state changes.
		/// </summary>
		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			return (T)Attach (new T ());
		}

		internal Component Attach (Component part)
		{
			part.gameObject = this;
			part.name = name;
			part.destroyed = false;
			if (part is Transform t) {
				if (transform) {
					t.parent = transform.parent;
					transform.parent = null;
					components.Remove (transform);
				}
				transform = t;
			}
			if (part is MonoBehaviour b)
				b.started = false;
			components.Add (part);
			return part;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInChildren<T> ()
		{
			return GetComponentsInChildren<T> ().FirstOrDefault ();
		}

		/// <summary>
		/// Includes components on inactive children, unlike Unity, whose call without arguments
		/// skips inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T> ()
		{
			return components.OfType<T> ().Concat (transform.children.SelectMany (c => c.gameObject.GetComponentsInChildren<T> ())).ToArray ();
		}

		// Calls the method of that name on each script of the object; nothing happens where none has it.
		public void SendMessage (string methodName, object value = null)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToArray ())
				b.Call (methodName, value);
		}

		public static GameObject Find (string name)
		{
			return scene.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return gameObject.GetComponentInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return gameObject.GetComponentsInChildren<T> ();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		internal void Call (string method, object value = null)
		{
			string key = GetType ().FullName + "." + method;
			if (!methods.ContainsKey (key))
				methods [key] = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			MethodInfo info = methods [key];
			if (info == null)
				return;
			ParameterInfo[] parameters = info.GetParameters ();
			object[] args = null;
			if (parameters.Length > 0) {
				Type type = parameters [0].ParameterType;
				args = new[] { value == null || type.IsInstanceOfType (value) ? value : Convert.ChangeType (value, type) };
			}
			info.Invoke (this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		public void Invoke (string method, float time)
		{
			InvokeRepeating (method, time, 0);
		}

		public void InvokeRepeating (string method, float time, float repeatRate)
		{
			Engine.timers.Add (new Engine.Timer { owner = this, method = method, time = time, repeat = repeatRate });
		}

		public void CancelInvoke (string method)
		{
			Engine.timers.RemoveAll (t => t.owner == this && t.method == method);
		}

		/// <summary>
		/// A coroutine here goes on while its object is inactive and stops only when the owner is
		/// destroyed; Unity stops a coroutine when its GameObject is deactivated.
		/// </summary>
		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Timer timer = new Engine.Timer { owner = this, routine = routine };
			Engine.timers.Add (timer);
			Engine.Step (timer);
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	public static class Engine
	{
		internal class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public IEnumerator routine;
			public float time, repeat;
		}

		internal static List<Timer> timers = new List<Timer> ();
		// The host's loader: it is handed the name of each scene that the game asks for.
		public static Action<string> LevelLoader;

		// Clears the scene and lets build make the new one, as Unity loads a scene.
		public static void Load (string level, Action build)
		{
			foreach (GameObject g in GameObject.scene.ToArray ())
				Object.Destroy (g);
			timers.Clear ();
			Application.levelToLoad = null;
			Application.loadedLevelName = level;
			build ();
		}

		// One frame: Start where not yet run, Update, invokes and coroutines on scaled time, LateUpdate.
		public static void Frame (float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			foreach (MonoBehaviour b in Behaviours ().Where (b => !b.started)) {
				b.started = true;
				b.Call ("Start");
			}
			Each ("Update");
			foreach (Timer t in timers.ToArray ()) {
				if (!timers.Contains (t) || (t.time -= Time.deltaTime) > 0)
					continue;
				if (!t.owner) {
					timers.Remove (t);
				} else if (t.routine != null) {
					Step (t);
				} else {
					if (t.repeat > 0)
						t.time += t.repeat;
					else
						timers.Remove (t);
					t.owner.Call (t.method);
				}
			}
			Each ("LateUpdate");
			string level = Application.levelToLoad;
			Application.levelToLoad = null;
			if (level != null)
				LevelLoader (level);
		}

		internal static void Step (Timer t)
		{
			if (!t.routine.MoveNext ()) {
				timers.Remove (t);
				return;
			}
			WaitForSeconds wait = t.routine.Current as WaitForSeconds;
			t.time = wait == null ? 0 : wait.seconds;
		}

		static void Each (string method)
		{
			foreach (MonoBehaviour b in Behaviours ())
				if (b)
					b.Call (method);
		}

		static List<MonoBehaviour> Behaviours ()
		{
			return GameObject.scene.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal List<Transform> children = new List<Transform> ();
		Transform _parent;

		public Transform parent
		{
			get { return _parent; }
			// Keeps localPosition, so the world position shifts with the new parent; Unity's
			// parent setter keeps the world position instead.
			set {
				if (_parent)
					_parent.children.Remove (this);
				_parent = value;
				if (value)
					value.children.Add (this);
			}
		}

		// World position adds the parents' positions; rotation and scale are not composed.
		public Vector3 position
		{
			get { return parent ? parent.position + localPosition : localPosition; }
			set { localPosition = parent ? value - parent.position : value; }
		}

		public Quaternion rotation
		{
			get { return localRotation; }
			set { localRotation = value; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			return children [index];
		}
	}

	public class RectTransform : Transform
	{
		public Vector3 anchoredPosition3D
		{
			get { return localPosition; }
			set { localPosition = value; }
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static float Distance (Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Math.Clamp (t, 0, 1);
		}

		public override string ToString ()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color (1, 0, 0); } }
		public static Color green { get { return new Color (0, 1, 0); } }
		public static Color white { get { return new Color (1, 1, 1); } }
	}

	public class Sprite : Object { }
	public class Material : Object { }
	public class GUITexture : Behaviour { }
	public class Canvas : Behaviour { }
	public class Collider : Behaviour { }

	public class AudioSource : Behaviour
	{
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> values = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value)
		{
			values [name] = value;
		}
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector3 position;
		public TouchPhase phase;
	}

	// No touch screen here: the host sets the sliders and presses the buttons.
	public static class Input
	{
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	// Stored in memory for the run.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();

		static T Get<T> (string key, T fallback)
		{
			object value;
			return prefs.TryGetValue (key, out value) && value is T ? (T)value : fallback;
		}

		public static int GetInt (string key) { return Get (key, 0); }
		public static string GetString (string key) { return Get (key, string.Empty); }
		public static void SetInt (string key, int value) { prefs [key] = value; }
		public static void SetString (string key, string value) { prefs [key] = value; }
		public static bool HasKey (string key) { return prefs.ContainsKey (key); }
		public static void DeleteAll () { prefs.Clear (); }
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogError (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Application
	{
		public static string loadedLevelName;
		internal static string levelToLoad;

		// The scene is loaded at the end of the frame, by the host's Engine.LevelLoader.
		public static void LoadLevel (string name)
		{
			levelToLoad = name;
		}

		public static void OpenURL (string url)
		{
			Debug.Log ("OpenURL " + url);
		}
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }

	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute (float height) { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Behaviour { }
}
