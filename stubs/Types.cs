// Stand-in for the game engine (UnityEngine): values, camera, input, time, prefs, assets and the
// other services that the game calls. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

		public static Color red => new Color(1, 0, 0);
		public static Color Lerp(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * t;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// The maximum is never reached here, since NextDouble stays below 1, unlike Unity, whose
		/// float Range can return the maximum.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction);

		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct Plane {
		Vector3 normal;
		float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) {
			normal = inNormal;
			distance = -Vector3.Dot(inNormal, inPoint);
		}

		public bool Raycast(Ray ray, out float enter) {
			float along = Vector3.Dot(ray.direction, normal);
			enter = along == 0f ? 0f : -(Vector3.Dot(ray.origin, normal) + distance) / along;
			return enter > 0f;
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 540 by 960 pixels here, unlike Unity, which reports the real window or device
		/// size.
		/// </summary>
		public static int width => 540;
		public static int height => 960;
	}

	/// <summary>Orthographic, looking straight down from its position; orthographicSize is half the view's depth along z.</summary>
	public class Camera : Behaviour {
		public static Camera main;
		public float orthographicSize = 8f;

		/// <summary>
		/// Camera.main here is simply the last camera made, unlike Unity, which finds the enabled
		/// camera tagged MainCamera.
		/// </summary>
		public Camera() {
			main = this;
		}

		float halfWidth => orthographicSize * Screen.width / Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2f * halfWidth) + .5f, (p.z - c.z) / (2f * orthographicSize) + .5f, c.y - p.y);
		}

		public Ray ViewportPointToRay(Vector3 p) {
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (p.x - .5f) * 2f * halfWidth, c.y, c.z + (p.y - .5f) * 2f * orthographicSize), new Vector3(0, -1, 0));
		}

		public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0));
	}

	/// <summary>The finger, set by the host: where it is, in pixels, and whether it touches.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static bool held;
		/// <summary>
		/// The button number is ignored here, unlike Unity, which tells the mouse buttons apart.
		/// </summary>
		public static bool GetMouseButton(int button) => held;
	}

	public static class Time {
		/// <summary>
		/// Fixed at one sixtieth of a second here, unlike Unity, which measures each real frame.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float timeSinceLevelLoad => Engine.time;
	}

	public enum RuntimePlatform { IPhonePlayer }

	public static class Application {
		public static int targetFrameRate;
		/// <summary>The device that the host stands for: an iPhone, whose review call review.c answers.</summary>
		public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
		/// <summary>
		/// Prints the address here, where Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("open: " + url);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// Draws nothing here, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	/// <summary>Kept in one small text file in the working directory, a "key=value" line each.</summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		internal static Dictionary<string, string> values;

		static Dictionary<string, string> Values => values ??= File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value.ToString();
		public static void SetString(string key, string value) => Values[key] = value;
		public static void Save() => File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value));
	}

	public static class JsonUtility {
		static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
	}

	public static class Social {
		public static ISocialPlatform Active = new Local();
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

		/// <summary>The engine's own platform: nobody is signed in and nothing is reported.</summary>
		internal class Local : ISocialPlatform, ILocalUser {
			public ILocalUser localUser => this;
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback(false);
			public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
		}
	}

	public class Collider : Component { }

	/// <summary>A trigger box, scaled by its transform's localScale.</summary>
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		internal Vector3 Center() => transform.position + Vector3.Scale(center, transform.localScale);
		internal Vector3 Half() => Vector3.Scale(size, transform.localScale) * .5f;
	}

	public class Texture : Object { }

	public class Sprite : Object {
		public Texture texture = new Texture();
	}

	public class Material : Object {
		public Color color = new Color(1, 1, 1);
		public Texture mainTexture;

		public Material() { }

		public Material(Material source) => (color, mainTexture) = (source.color, source.mainTexture);
	}

	public class Mesh : Object {
		public Vector3[] vertices, normals;
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		Mesh instance;

		/// <summary>This filter's own copy of the shared mesh, made on first use.</summary>
		public Mesh mesh {
			get { return instance ??= sharedMesh == null ? null : new Mesh { vertices = (Vector3[])sharedMesh.vertices.Clone(), normals = sharedMesh.normals }; }
			set { instance = sharedMesh = value; }
		}
	}

	public class MeshRenderer : Component {
		public Material material;
	}

	/// <summary>An effect for the renderer: nothing to draw here.</summary>
	public class ParticleSystem : Component {
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Play() { }
	}

	public class CanvasGroup : Component {
		public float alpha = 1f;
	}

	public class AudioClip : Object { }

	/// <summary>The sound device: keeps its volume and whether its clip plays.</summary>
	public class AudioSource : Behaviour {
		public float volume = 1f;
		public AudioClip clip;
		public bool isPlaying;
		/// <summary>
		/// Plays nothing here and leaves isPlaying as it was, unlike Unity, which plays the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
	}
}

namespace UnityEngine.SceneManagement {
	/// <summary>The named scene is built by the host's builder at the end of the frame.</summary>
	public static class SceneManager {
		public static void LoadScene(string sceneName) => Engine.next = sceneName;
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1);
	}

	public class Text : Behaviour {
		public string text = "";
	}

	public class GraphicRaycaster : Behaviour { }
}
