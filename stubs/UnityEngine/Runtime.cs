// Stand-in for the engine's services and built-in components (UnityEngine): time, input, logging,
// the application, saved preferences, resources, and components that only keep their values
// (bodies, colliders, lights, sounds, renderers, cameras). Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public const float unscaledFrameTime = 1f / 60;
		public static float deltaTime = unscaledFrameTime;
		public static float timeScale = 1;
		public static float time;
		public static int frameCount;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		/// <summary>Set by the host: the device's tilt.</summary>
		public static Vector3 acceleration;

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		/// <summary>Host side: a touch or a key press for the next frame only.</summary>
		public static void addTouch(TouchPhase phase, Vector2 position) { touches.Add(new Touch { phase = phase, position = position }); }
		public static void pressKey(KeyCode key) { keysDown.Add(key); }
		internal static void endFrame() { touches.Clear(); keysDown.Clear(); }
	}

	public static class Debug
	{
		/// <summary>
		/// The context argument is ignored, while Unity uses it to point at the object in the
		/// editor.
		/// </summary>
		public static void Log(object message, Object context = null) { Console.WriteLine(message); }
		public static void LogWarning(object message, Object context = null) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message, Object context = null) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	public static class Application
	{
		/// <summary>Set by the host: the folder the game's data live in.</summary>
		public static string persistentDataPath = ".";
		public static int targetFrameRate;
		public static void LoadLevelAsync(string name) { Engine.requestScene(name); }
		public static void Quit() { Engine.quit(); }
		/// <summary>
		/// The URL is only printed, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	/// <summary>Kept in playerprefs.json in the data folder, written by Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, int> all {
			get {
				if (values == null) {
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(file)) : new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { int value; return all.TryGetValue(key, out value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { all[key] = value; }
		/// <summary>
		/// Values reach the disk only through this call, unlike Unity, which also writes them when
		/// the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(all));
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>Host side: what Load gives for a path.</summary>
		public static void add(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path) { Object asset; return assets.TryGetValue(path, out asset) ? asset : null; }
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public void AddForce(float x, float y, float z, ForceMode mode)
		{
			// Mass 1: an impulse or a velocity change adds to the velocity at once.
			Vector3 force = new Vector3(x, y, z);
			velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force : force * Time.deltaTime;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider { }

	public class Collision
	{
		public Collider collider;
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1;
		public float playbackSpeed = 1;
	}

	public class Light : Behaviour { }

	public class AudioSource : Behaviour
	{
		public string clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// The scheduled time is ignored and the sound counts as playing at once, unlike Unity,
		/// which starts it at that time on the audio clock.
		/// </summary>
		public void PlayScheduled(double time) { isPlaying = true; Console.WriteLine("Sound: " + clip + (AudioListener.volume == 0 ? " plays muted" : " plays")); }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public Color color = Color.white;
		public string text = string.Empty;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public bool orthographic;
		public float nearClipPlane = 0.3f;

		public static Camera main {
			get {
				foreach (GameObject gameObject in Engine.allObjects) {
					Camera camera = gameObject.GetComponent<Camera>();
					if (camera != null && camera.enabled && gameObject.activeInHierarchy && gameObject.CompareTag("MainCamera")) return camera;
				}
				return null;
			}
		}

		// No projection is modelled: a screen point is its own world point.
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public class Collider2D : Component { }

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	/// <summary>No 2D physics: a ray meets nothing.</summary>
	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D(); }
	}
}
