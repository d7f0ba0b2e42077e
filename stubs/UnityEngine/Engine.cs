// Stand-in for the engine's player loop (engine not rebuilt): scenes, frames, lifecycle messages, destroy; plus Time, Input, Application, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	// The host's side of the engine: it registers scenes and prefabs and drives the frames.
	public static class Engine
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<GameObject> sceneRoots = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> downKeys = new HashSet<KeyCode>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingOperation;
		internal static bool inFrame;
		internal static int deferAwake;

		public static string currentScene { get; private set; }
		public static List<GameObject> roots { get { return new List<GameObject>(sceneRoots); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
				throw new ArgumentException("Scene '" + name + "' is not registered");
			foreach (GameObject root in sceneRoots.ToArray()) DestroyNow(root);
			pendingDestroy.Clear();
			currentScene = name;
			deferAwake++;
			try { build(); }
			finally { deferAwake--; }
			foreach (GameObject root in sceneRoots.ToArray())
				if (root.live) Activate(root);
		}

		public static void Step(float deltaTime = 1f / 30f)
		{
			inFrame = true;
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			downKeys = pressedKeys;
			pressedKeys = new HashSet<KeyCode>();
			behaviours.RemoveAll(b => b.destroyed);
			Behaviour[] snapshot = behaviours.ToArray();
			foreach (Behaviour b in snapshot)
			{
				if (b is MonoBehaviour mb && !mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.live)
				{
					mb.started = true;
					Send(mb, "Start", null);
				}
			}
			foreach (Behaviour b in snapshot)
				if (b is MonoBehaviour mb && mb.started && !mb.destroyed && mb.enabled && mb.gameObject.live) Send(mb, "Update", null);
			foreach (Behaviour b in snapshot)
				if (b is Animator a && !a.destroyed && a.enabled && a.gameObject.live) a.Advance(deltaTime);
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.live) { c.done = true; continue; }
				if (c.frame != Time.frameCount && c.ready) c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Behaviour b in snapshot)
				if (b is MonoBehaviour mb && mb.started && !mb.destroyed && mb.enabled && mb.gameObject.live) Send(mb, "LateUpdate", null);
			while (pendingDestroy.Count > 0)
			{
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
			inFrame = false;
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				AsyncOperation op = pendingOperation;
				pendingLevel = null;
				pendingOperation = null;
				LoadScene(level);
				if (op != null) op.isDone = true;
			}
			downKeys.Clear();
		}

		public static void PressKey(KeyCode key) { pressedKeys.Add(key); }

		public static void SendApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }
		public static void SendApplicationPause(bool pause) { Broadcast("OnApplicationPause", pause); }

		static void Broadcast(string message, object value)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (b.awoken && !b.destroyed && b.gameObject.live) Send(b, message, value);
		}

		public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

		public static void RegisterPrefab(string path, GameObject prefab) { prefabs[path] = prefab; }

		public static void Reset()
		{
			inFrame = false;
			deferAwake = 0;
			foreach (GameObject root in sceneRoots.ToArray()) DestroyNow(root);
			foreach (GameObject prefab in prefabs.Values) DestroyNow(prefab);
			sceneRoots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			prefabs.Clear();
			pressedKeys.Clear();
			downKeys.Clear();
			pendingLevel = null;
			pendingOperation = null;
			currentScene = null;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			AudioListener.volume = 1f;
			GUI.color = Color.white;
			Camera.fallback = null;
			Resources.cache.Clear();
		}

		// ---- lifecycle ----

		// Awake (once) then OnEnable for each component of a newly active object, parents before children.
		internal static void Activate(GameObject go)
		{
			if (deferAwake > 0) return;
			for (int i = 0; i < go.components.Count; i++) Wake(go.components[i]);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.live) Activate(child.gameObject);
		}

		internal static void Wake(Component c)
		{
			if (c.destroyed || !c.gameObject.live) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake", null);
			}
			if (c is Behaviour b && b.enabled && !b.onEnabled && !b.destroyed && b.gameObject.live)
			{
				b.onEnabled = true;
				Send(b, "OnEnable", null);
			}
		}

		// OnDisable for each enabled component of an object that stops being active; its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				if (c is Behaviour b && b.onEnabled)
				{
					b.onEnabled = false;
					Send(b, "OnDisable", null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed || obj.destroying) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c)
			{
				c.destroying = true;
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable", null); }
				if (c.awoken) Send(c, "OnDestroy", null);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			MarkDestroying(go);
			if (go.live) Deactivate(go);
			SendDestroy(go);
			Transform t = go.transform;
			if (t.parentField != null) t.parentField.children.Remove(t);
			else sceneRoots.Remove(go);
			MarkDestroyed(go);
		}

		static void MarkDestroying(GameObject go)
		{
			go.destroying = true;
			foreach (Component c in go.components) c.destroying = true;
			foreach (Transform child in go.transform.children) MarkDestroying(child.gameObject);
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				if (c.awoken) Send(c, "OnDestroy", null);
			}
			foreach (Transform child in go.transform.children.ToArray()) SendDestroy(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// A finished clone joins the scene: a root again, then Awake/OnEnable if it is active.
		internal static void Adopt(GameObject clone)
		{
			MarkScene(clone);
			sceneRoots.Add(clone);
			if (clone.live) Activate(clone);
		}

		static void MarkScene(GameObject go)
		{
			go.isAsset = false;
			foreach (Transform child in go.transform.children) MarkScene(child.gameObject);
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string), (MethodInfo, bool)> methods = new Dictionary<(Type, string), (MethodInfo, bool)>();

		// The method of that name (no parameter or one) on the most derived type declaring one, whatever its access.
		static (MethodInfo, bool) FindMethod(Type type, string name)
		{
			(MethodInfo, bool) found;
			if (methods.TryGetValue((type, name), out found)) return found;
			for (Type t = type; t != null && found.Item1 == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (found.Item1 == null && m.Name == name && m.GetParameters().Length <= 1) found = (m, m.GetParameters().Length == 1);
			methods[(type, name)] = found;
			return found;
		}

		// Calls the named method on a MonoBehaviour if it has one; a message returning IEnumerator runs as a coroutine.
		internal static bool Send(Component c, string name, object value)
		{
			if (!(c is MonoBehaviour mb)) return false;
			(MethodInfo m, bool hasArg) = FindMethod(c.GetType(), name);
			if (m == null) return false;
			object result;
			try
			{
				result = m.Invoke(c, hasArg ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				// Unity logs an exception thrown inside a script message and carries on with the
				// frame. This stub instead rethrows the inner exception with its original stack
				// trace, so the exception propagates out of Send and ends the Step, LoadScene or
				// SetActive call that delivered the message.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (result is IEnumerator routine && !mb.destroyed) mb.StartCoroutine(routine);
			return true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		/// <summary>
		/// True only during the Step that follows an Engine.PressKey call for that key, because
		/// Step moves the pressed set into downKeys and clears it at the end. No real device is
		/// read, unlike Unity.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return Engine.downKeys.Contains(key); }
	}

	public static class Application
	{
		/// <summary>
		/// Fixed at true in this stub; in Unity it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }

		// From the process culture: LANG=ru_RU.UTF-8 gives Russian.
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentCulture;
				if (culture.TwoLetterISOLanguageName == "iv") return SystemLanguage.English;
				CultureInfo neutral = culture.IsNeutralCulture ? culture : culture.Parent;
				SystemLanguage language;
				if (Enum.TryParse(neutral.EnglishName, out language)) return language;
				// A culture whose neutral English name matches no member of this enum gives
				// English here. Unity reports SystemLanguage.Unknown for a language it does not
				// list.
				return SystemLanguage.English;
			}
		}

		// Carried out at the end of the current frame (or of the next one when no frame is running).
		public static void LoadLevel(string name)
		{
			// A name never passed to Engine.RegisterScene makes the later LoadScene in Step throw
			// ArgumentException. Unity only logs an error for a level it cannot load.
			Engine.pendingLevel = name;
			Engine.pendingOperation = null;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.pendingLevel = name;
			Engine.pendingOperation = op;
			return op;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		/// <summary>
		/// Warnings and errors go to standard output exactly like Log, with no severity attached,
		/// whereas Unity records them in its log as warnings and errors.
		/// </summary>
		public static void LogWarning(object message) { Console.WriteLine(Text(message)); }
		public static void LogError(object message) { Console.WriteLine(Text(message)); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
