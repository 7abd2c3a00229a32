// Stand-in for the engine's player loop (UnityEngine): scenes, messages, frames and coroutines, done
// the way the engine does them. Engine is the host's side of it: the example builds scenes through
// build, runs frames through frame and sends contacts through send. No rendering, no physics solving.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int resumeFrame;
		internal float resumeTime = -1;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int building, nextOrder;
		static string pendingScene;
		public static bool quitting { get; private set; }

		/// <summary>Every live game object, in the order they were made (the scene order).</summary>
		public static IEnumerable<GameObject> allObjects { get { return objects.ToArray(); } }

		internal static void created(GameObject gameObject) { objects.Add(gameObject); }

		internal static void componentAdded(Component component)
		{
			if (component is Rigidbody) bodies.Add((Rigidbody)component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null) return;
			behaviour.order = nextOrder++;
			behaviours.Add(behaviour);
			if (building == 0 && behaviour.gameObject.activeInHierarchy) wake(behaviour);
		}

		/// <summary>Runs builder with Awake held back, then wakes what it made, in the order made,
		/// as a scene load does.</summary>
		public static void build(Action builder)
		{
			int first = nextOrder;
			building++;
			try { builder(); } finally { building--; }
			if (building == 0) wakeFrom(first);
		}

		static void wakeFrom(int first)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
				if (behaviour.order >= first && !behaviour.awoken && behaviour.gameObject.activeInHierarchy) wake(behaviour);
			}
		}

		static void wake(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				send(behaviour, "Awake");
			}
			if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) send(behaviour, "OnEnable");
		}

		/// <summary>Takes a hierarchy out of the scene, as an asset that Instantiate copies.</summary>
		public static void makePrefab(GameObject root)
		{
			root.live = false;
			objects.Remove(root);
			foreach (Transform child in root.transform) makePrefab(child.gameObject);
		}

		public static void addScene(string name, Action builder) { scenes[name] = builder; }
		internal static void requestScene(string name) { pendingScene = name; }

		public static void loadScene(string name)
		{
			foreach (GameObject gameObject in objects.ToArray()) {
				if (!root(gameObject).kept) destroy(gameObject);
			}
			build(scenes[name]);
		}

		static GameObject root(GameObject gameObject)
		{
			while (gameObject.transform.parent != null) gameObject = gameObject.transform.parent.gameObject;
			return gameObject;
		}

		/// <summary>
		/// Unlike Unity, which sends OnDestroy to the scripts of objects removed by a scene load,
		/// this stub only sends OnDisable to active ones.
		/// </summary>
		static void destroy(GameObject gameObject)
		{
			if (gameObject.activeInHierarchy) activeChanged(gameObject, false);
			gameObject.live = false;
			gameObject.destroyed = true;
			objects.Remove(gameObject);
			foreach (Component component in gameObject.components) {
				component.destroyed = true;
				if (component is MonoBehaviour) behaviours.Remove((MonoBehaviour)component);
				if (component is Rigidbody) bodies.Remove((Rigidbody)component);
			}
		}

		internal static void keep(Object target)
		{
			GameObject gameObject = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (gameObject != null) root(gameObject).kept = true;
		}

		internal static void activeChanged(GameObject gameObject, bool active)
		{
			foreach (Component component in gameObject.components.ToArray()) {
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour == null || building > 0) continue;
				if (active) {
					wake(behaviour);
				} else if (behaviour.awoken) {
					if (behaviour.enabled) send(behaviour, "OnDisable");
					stopCoroutines(behaviour, null);
				}
			}
			foreach (Transform child in gameObject.transform) {
				if (child.gameObject.activeSelf) activeChanged(child.gameObject, active);
			}
		}

		internal static void enabledChanged(Behaviour behaviour)
		{
			MonoBehaviour mono = behaviour as MonoBehaviour;
			if (mono == null || !mono.awoken || !mono.gameObject.activeInHierarchy) return;
			send(mono, mono.enabled ? "OnEnable" : "OnDisable");
		}

		/// <summary>Calls a message by name on one script, public or private, with or without its
		/// parameter; what it throws is logged and the frame goes on. Returns what it returned.</summary>
		public static object send(MonoBehaviour behaviour, string message, object argument = null)
		{
			MethodInfo method = find(behaviour.GetType(), message);
			if (method == null) return null;
			try {
				return method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { argument });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static MethodInfo find(Type type, string message)
		{
			string key = type.FullName + "." + message;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				for (Type t = type; t != null && method == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == message && m.GetParameters().Length <= 1 && (method == null || m.GetParameters().Length > 0)) method = m;
					}
				}
				methods[key] = method;
			}
			return method;
		}

		/// <summary>Sends a message to every script of a game object.</summary>
		public static void send(GameObject gameObject, string message, object argument = null)
		{
			foreach (Component component in gameObject.components.ToArray()) {
				if (component is MonoBehaviour) send((MonoBehaviour)component, message, argument);
			}
		}

		/// <summary>Runs one frame: a scene load asked for, bodies moved, Start, Update, then the
		/// coroutines whose wait is over.</summary>
		public static void frame()
		{
			Time.frameCount++;
			// Each frame advances by the fixed Time.unscaledFrameTime scaled by timeScale, whereas
			// Unity measures the real length of the frame.
			Time.deltaTime = Time.unscaledFrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			if (pendingScene != null) {
				string scene = pendingScene;
				pendingScene = null;
				loadScene(scene);
			}
			// Bodies only move by their velocity here. There is no gravity, collision or
			// FixedUpdate, unlike Unity's physics step.
			foreach (Rigidbody body in bodies.ToArray()) {
				if (!body.isKinematic && body.gameObject.activeInHierarchy) body.transform.position += body.velocity * Time.deltaTime;
			}
			MonoBehaviour[] running = behaviours.ToArray();
			foreach (MonoBehaviour behaviour in running) {
				if (!behaviour.started && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					send(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in running) {
				if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed) send(behaviour, "Update");
			}
			// The frame ends after the coroutines with no LateUpdate call, which Unity makes after
			// Update.
			foreach (Coroutine coroutine in coroutines.ToArray()) {
				bool ready = (coroutine.resumeFrame > 0 && coroutine.resumeFrame <= Time.frameCount) || (coroutine.resumeTime >= 0 && coroutine.resumeTime <= Time.time);
				if (!coroutine.done && ready) step(coroutine);
			}
			Input.endFrame();
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			// The first step runs before the coroutine is listed, so a StopAllCoroutines at its
			// top stops the others and not itself, as in the engine.
			step(coroutine);
			if (!coroutine.done) {
				owner.coroutines.Add(coroutine);
				coroutines.Add(coroutine);
			}
			return coroutine;
		}

		static void step(Coroutine coroutine)
		{
			coroutine.resumeFrame = 0;
			coroutine.resumeTime = -1;
			bool more;
			try {
				more = coroutine.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (coroutine.done) return;
			if (!more) {
				finish(coroutine);
				return;
			}
			object current = coroutine.routine.Current;
			Coroutine other = current as Coroutine;
			if (current is WaitForSeconds) {
				coroutine.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
			} else if (other != null && !other.done) {
				other.waiters.Add(coroutine);
			} else {
				// Any other yielded value, such as WaitForEndOfFrame, resumes on the next frame
				// here. In Unity, WaitForEndOfFrame resumes at the end of the same frame.
				coroutine.resumeFrame = Time.frameCount + 1;
			}
		}

		static void finish(Coroutine coroutine)
		{
			coroutine.done = true;
			coroutine.owner.coroutines.Remove(coroutine);
			coroutines.Remove(coroutine);
			foreach (Coroutine waiter in coroutine.waiters.ToArray()) {
				if (!waiter.done) step(waiter);
			}
		}

		internal static void stopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine coroutine in owner.coroutines.ToArray()) {
				if (routine == null || coroutine.routine == routine) {
					coroutine.done = true;
					owner.coroutines.Remove(coroutine);
					coroutines.Remove(coroutine);
				}
			}
		}

		internal static Object instantiate(Object original)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			int first = nextOrder;
			GameObject copy;
			building++;
			try {
				copy = cloneHierarchy(source, null, copies);
				foreach (KeyValuePair<Object, Object> pair in copies) {
					if (pair.Key is Component) copyFields((Component)pair.Key, (Component)pair.Value, copies);
				}
			} finally { building--; }
			copy.name = source.name + "(Clone)";
			if (building == 0) wakeFrom(first);
			return copies[original];
		}

		static GameObject cloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.activeFlag = source.activeFlag;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component component in source.components) {
				if (component is Transform) continue;
				Component clone = copy.addComponent(component.GetType());
				componentAdded(clone);
				copies[component] = clone;
			}
			foreach (Transform child in source.transform) cloneHierarchy(child.gameObject, copy.transform, copies);
			return copy;
		}

		// The public fields are what a scene saves of a script; references into the copied
		// hierarchy point at the copies.
		static void copyFields(Component source, Component copy, Dictionary<Object, Object> copies)
		{
			if (source is Behaviour) ((Behaviour)copy).enabledFlag = ((Behaviour)source).enabledFlag;
			if (source is Transform) return;
			// Only public fields are copied. Unity's Instantiate also copies private fields marked
			// SerializeField, which keep their defaults in this stub.
			foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				object value = field.GetValue(source);
				IList list = value as IList;
				// Arrays are handed to the copy as the same object, while Unity gives the clone
				// its own array. Lists, by contrast, are rebuilt.
				if (list != null && !(value is Array)) {
					IList newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) newList.Add(remap(item, copies));
					value = newList;
				}
				field.SetValue(copy, remap(value, copies));
			}
		}

		static object remap(object value, Dictionary<Object, Object> copies)
		{
			Object reference = value as Object;
			return reference != null && copies.ContainsKey(reference) ? copies[reference] : value;
		}

		/// <summary>Sends OnApplicationQuit to every script and ends the run.</summary>
		public static void quit()
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray()) send(behaviour, "OnApplicationQuit");
			quitting = true;
		}
	}
}
