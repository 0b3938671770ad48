// Stand-in for the engine's player loop and services (time, log, scenes, prefs, resources, input). Plain; not engine code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>The host's entry: Frame runs one frame of the loop, Reset empties the scene between runs.</summary>
	public static class EngineLoop
	{
		internal static readonly List<GameObject> allObjects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static bool building;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static float fixedAccumulator;

		/// <summary>Raised by Reset so each part of the stand-in can clear its statics.</summary>
		public static event Action Resetting;

		public static void Reset()
		{
			// The old scene is torn down as a scene unload does (OnDisable, OnDestroy), so scripts drop their static subscriptions.
			foreach (var go in SceneObjects().Where(g => g.transform.parent == null))
				try { DestroyNow(go); } catch (Exception e) { Console.WriteLine("Reset: " + e.Message); }
			foreach (var go in allObjects.ToArray()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			allObjects.Clear(); pendingDestroys.Clear(); coroutines.Clear(); loads.Clear();
			Time.time = 0f; Time.deltaTime = 0f; Time.frameCount = 0; Time.fixedDeltaTime = 0.02f; fixedAccumulator = 0f;
			PlayerPrefs.DeleteAll();
			Input.Clear();
			Resources.registered.Clear();
			Application.loadedLevelName = "";
			Application.systemLanguage = SystemLanguage.English;
			Random.InitState(0);
			SceneManager.sceneLoaded = null;
			if (Resetting != null) Resetting();
		}

		/// <summary>Marks a hierarchy as a prefab asset: no messages, not in the scene, kept across scene loads.</summary>
		public static GameObject MakeAsset(GameObject go) { go.transform.root.gameObject.assetRoot = true; return go; }

		/// <summary>Runs frames of deltaTime until the given number of seconds has passed.</summary>
		public static void Run(float seconds, float deltaTime = 0.1f)
		{
			for (float t = 0f; t < seconds - 1e-4f; t += deltaTime) Frame(deltaTime);
		}

		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.time += deltaTime;
			foreach (var b in Behaviours()) if (!b.started && b.enabled) { b.started = true; Message(b, "Start", null); }
			fixedAccumulator += deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (var b in Behaviours()) if (b.started && b.enabled) Message(b, "FixedUpdate", null);
				foreach (var c in Live()) c.OnEngineFixedStep(Time.fixedDeltaTime);
			}
			Time.deltaTime = deltaTime;
			foreach (var b in Behaviours()) if (b.started && b.enabled) Message(b, "Update", null);
			RunCoroutines(false);
			foreach (var op in loads.ToArray())
			{
				op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
				if (op.progress >= 0.9f && op.allowSceneActivation) { loads.Remove(op); LoadScene(op.scene); op.progress = 1f; op.isDone = true; }
			}
			foreach (var c in Live()) c.OnEngineUpdate(deltaTime);
			foreach (var b in Behaviours()) if (b.started && b.enabled) Message(b, "LateUpdate", null);
			foreach (var cam in Live().OfType<Camera>()) cam.Render();  // each enabled camera draws once a frame
			RunCoroutines(true);
			foreach (var d in pendingDestroys.ToArray())
				if (d.Value <= Time.time + 1e-5f) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (!co.owner || !co.owner.gameObject.Live) { coroutines.Remove(co); continue; }
				if (coroutines.Contains(co) && co.Ready(endOfFrame)) co.Step();
			}
		}

		internal static IEnumerable<GameObject> SceneObjects() { return allObjects.Where(g => !g.destroyed && !g.IsAsset).ToArray(); }

		static IEnumerable<Component> Live()
		{
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray())
				.Where(c => !c.destroyed && !(c is Behaviour && !((Behaviour)c).enabled)).ToArray();
		}

		static IEnumerable<MonoBehaviour> Behaviours() { return Live().OfType<MonoBehaviour>().ToArray(); }

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; m == null && t != null && !(t.Namespace ?? "").StartsWith("UnityEngine"); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethod);
			return methods[key] = m;
		}

		/// <summary>Calls a message on a script as the engine does; returns whether the script has it.</summary>
		internal static bool Message(Object target, string name, object arg)
		{
			var m = arg == null ? FindMethod(target.GetType(), name, 0) : FindMethod(target.GetType(), name, 1) ?? FindMethod(target.GetType(), name, 0);
			if (m == null) return false;
			object result;
			try { result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			return true;
		}

		internal static void Wake(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Message(b, "Awake", null);
			if (b.enabled && !b.destroyed && b.gameObject.Live) Message(b, "OnEnable", null);
		}

		/// <summary>Sends Awake/OnEnable or OnDisable to the hierarchy of go after its activity changed.</summary>
		internal static void ActivationChanged(GameObject go, bool wasLive)
		{
			if (building) return;
			bool live = go.Live;
			if (live == wasLive) return;
			foreach (var c in go.GetComponentsInChildren<Component>(true))
			{
				if (!c.gameObject.Live && live) continue;
				var b = c as MonoBehaviour;
				if (b == null) continue;
				if (live)
				{
					if (!b.awoken) Wake(b);
					else if (b.enabled) Message(b, "OnEnable", null);
				}
				else if (b.awoken && b.enabled && (b.gameObject == go || b.gameObject.activeSelf)) Message(b, "OnDisable", null);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.transform.destroyed = true;
				go.destroyed = true;
				allObjects.Remove(go);
				return;
			}
			var b = obj as MonoBehaviour;
			if (b != null && b.awoken)
			{
				if (b.enabled && b.gameObject.Live) Message(b, "OnDisable", null);
				Message(b, "OnDestroy", null);
			}
			var comp = obj as Component;
			if (comp != null) comp.gameObject.components.Remove(comp);
			obj.destroyed = true;
		}

		internal static void LoadScene(string name)
		{
			foreach (var go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad)) DestroyNow(go);
			Application.loadedLevelName = name;
			SceneManager.RaiseLoaded(name);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			Application.RaiseLog(text, type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// This overload, like the other context overloads, drops the context. In Unity the context
		/// names the object the Editor highlights when the message is selected in the console.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		/// <summary>
		/// This draws nothing in the stub. Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// The stack trace is always an empty string here. Unity passes the text of the call stack.
		/// </summary>
		internal static void RaiseLog(string text, LogType type) { if (logMessageReceived != null) logMessageReceived(text, "", type); }

		public static string loadedLevelName { get; internal set; } = "";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		/// <summary>Loads the scene at the end of the frame, destroying the objects of the current one.</summary>
		public static void LoadLevel(string name) { EngineLoop.loads.Add(new AsyncOperation { scene = name, progress = 0.9f }); }
		/// <summary>
		/// Frame raises progress by 0.3 each frame from 0 and holds it at 0.9 while
		/// allowSceneActivation is false. Unity's progress follows the real load.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { scene = name };
			EngineLoop.loads.Add(op);
			return op;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory and Save does nothing here. Unity keeps PlayerPrefs on disk
		/// across runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static T Get<T>(string key, T defaultValue) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public TextAsset() { }
		/// <summary>For the host: a text asset with the given content.</summary>
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>For the host: Load(path) returns this asset (prefabs, clips, ...).</summary>
		public static void Register(string path, Object asset) { registered[path] = asset; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>Registered assets first, then files under Resources/ beside the program: text assets, or an
		/// asset of the asked type named after the file (sprites are blank placeholders).</summary>
		public static Object Load(string path, Type type)
		{
			Object asset;
			if (registered.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null || type == typeof(GameObject)) return null;
			if (type == typeof(TextAsset) || type == typeof(Object)) asset = new TextAsset(File.ReadAllText(file));
			else asset = (Object)Activator.CreateInstance(type, true);
			asset.name = Path.GetFileName(path);
			return asset;
		}

		/// <summary>
		/// Nothing is unloaded in this stub, and the operation comes back already done. Unity frees
		/// assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public enum KeyCode { None = 0, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304 }

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<KeyCode, int> keysDown = new Dictionary<KeyCode, int>();
		static readonly HashSet<int> buttons = new HashSet<int>();

		public static bool mousePresent { get; set; } = true;
		public static Vector3 mousePosition { get; set; }

		/// <summary>For the host: the value an axis reads until it is set again.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		/// <summary>For the host: presses a key (GetKeyDown answers true in the next frame only) or releases it.</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) keysDown[key] = Time.frameCount + 1; else keysDown.Remove(key); }
		internal static void Clear() { axes.Clear(); keysDown.Clear(); buttons.Clear(); mousePosition = Vector3.zero; mousePresent = true; }

		/// <summary>
		/// An axis that was never set reads 0 here, and a set value comes back unchanged. Unity
		/// throws ArgumentException for an axis not set up in the Input Manager, and it smooths
		/// keyboard axes.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetKey(KeyCode key) { return keysDown.ContainsKey(key); }
		public static bool GetKeyDown(KeyCode key) { int f; return keysDown.TryGetValue(key, out f) && f == Time.frameCount; }
		/// <summary>
		/// No code here adds to buttons, so this always returns false. Unity reports the real mouse
		/// button state.
		/// </summary>
		public static bool GetMouseButton(int button) { return buttons.Contains(button); }
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Raised after a scene load has destroyed the old scene's objects: the host builds the new ones here.</summary>
		public static UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void RaiseLoaded(string name) { if (sceneLoaded != null) sceneLoaded(new Scene { name = name }, LoadSceneMode.Single); }
	}
}
