// Plain stand-in for the engine's static services: time, input set by the host, application and
// level loading, preferences in memory, the screen, debug output to the console, physics settings,
// records of what is drawn, and WWW and Ping over the real network.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal bool done; }
	public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
	/// <summary>
	/// The item name is dropped here, while Unity's ContextMenu keeps it in its public menuItem
	/// field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		internal static void Advance(float dt)
		{
			// No upper limit applies here, while Unity caps deltaTime at Time.maximumDeltaTime;
			// here a 0.5 second step at timeScale 1 gives a deltaTime of 0.5.
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = time = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	/// <summary>Input the host sets between frames; Down and Up hold for the one frame after a change.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>(), keysThen = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, float> axesBefore = new Dictionary<string, float>(), axesThen = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		/// <summary>The host presses or lets go of a key (mouse buttons are Mouse0..Mouse6).</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }

		/// <summary>The host sets a named axis or button (a button is down while its value is not 0).</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void BeginFrame()
		{
			keysThen.Clear();
			keysThen.UnionWith(keysBefore);
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
			axesThen.Clear();
			foreach (KeyValuePair<string, float> a in axesBefore) axesThen[a.Key] = a.Value;
			axesBefore.Clear();
			foreach (KeyValuePair<string, float> a in axes) axesBefore[a.Key] = a.Value;
		}

		internal static void Reset()
		{
			keys.Clear(); keysBefore.Clear(); keysThen.Clear();
			axes.Clear(); axesBefore.Clear(); axesThen.Clear();
			mousePosition = Vector3.zero;
		}

		/// <summary>
		/// A name the host never set reads as 0, which means not pressed, whereas Unity throws an
		/// ArgumentException for an axis or button missing from the input settings.
		/// </summary>
		static float Value(Dictionary<string, float> d, string n) { return d.TryGetValue(n, out float v) ? v : 0f; }

		/// <summary>
		/// The value comes back exactly as the host set it, with no smoothing, while Unity's
		/// GetAxis eases keyboard axes toward their target by the axis sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string axisName) { return Value(axesBefore, axisName); }
		public static bool GetButton(string buttonName) { return Value(axesBefore, buttonName) != 0f; }
		public static bool GetButtonDown(string buttonName) { return GetButton(buttonName) && Value(axesThen, buttonName) == 0f; }
		public static bool GetKey(KeyCode key) { return keysBefore.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysBefore.Contains(key) && !keysThen.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keysBefore.Contains(key) && keysThen.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// This is fixed at true, while in Unity it is false inside the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }

		public static void LoadLevel(string name) { Host.QueueLoad(name, -1, false); }
		public static void LoadLevel(int index) { Host.QueueLoad(null, index, false); }
		public static void LoadLevelAdditive(string name) { Host.QueueLoad(name, -1, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Queued(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queued(name, true); }

		static AsyncOperation Queued(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			Host.QueueLoad(name, -1, additive, op);
			return op;
		}

		public static void OpenURL(string url)
		{
			// Nothing is opened: the URL is only recorded in Host.OpenedURLs and printed, where
			// Unity hands it to the system's browser or URL handler.
			Host.OpenedURLs.Add(url);
			Console.WriteLine("OpenURL " + url);
		}

		public static void Quit()
		{
			// Only a flag for the host is set and the program keeps running, while Unity shuts the
			// player down and ignores the call in the editor.
			Host.QuitRequested = true;
			Console.WriteLine("Application.Quit");
		}
	}

	/// <summary>Preferences in memory, typed as the engine keeps them.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll() { prefs.Clear(); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height; }
	}

	public static class Screen
	{
		static Resolution[] modes;
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen;
		public static bool lockCursor;

		/// <summary>Full-screen modes, ascending; the host may set its own.</summary>
		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } set { modes = value; } }

		/// <summary>
		/// The refresh rate is fixed at 60 and the size is whatever SetResolution last set, while a
		/// windowed Unity player reports the desktop's mode here.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

		public static void SetResolution(int w, int h, bool full)
		{
			// The new size applies at once, while in Unity the switch happens only when the
			// current frame is finished.
			width = w;
			height = h;
			fullScreen = full;
		}

		internal static void Reset()
		{
			// A fixed list of six 60 Hz modes stands in for Unity's list of the modes the display
			// supports.
			modes = new[] { Mode(640, 480), Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1280, 800), Mode(1920, 1080) };
			width = 1024;
			height = 768;
			fullScreen = false;
			lockCursor = false;
		}

		static Resolution Mode(int w, int h) { return new Resolution { width = w, height = h, refreshRate = 60 }; }

		static Screen() { Reset(); }
	}

	public static class Debug
	{
		static void Write(string text) { Host.Logs.Add(text); Console.WriteLine(text); }
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// The level is written into the text as a prefix, while Unity leaves the text unchanged
		/// and gives the level as the entry's log type.
		/// </summary>
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
	}

	public struct ContactPoint
	{
		public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			this.point = point;
			this.normal = normal;
			this.thisCollider = thisCollider;
			this.otherCollider = otherCollider;
		}

		public Vector3 point { get; }
		public Vector3 normal { get; }
		public Collider thisCollider { get; }
		public Collider otherCollider { get; }
	}

	/// <summary>What the host hands to OnCollisionEnter when it plays a contact.</summary>
	public class Collision
	{
		public Collision(GameObject other, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}

		public GameObject gameObject { get; }
		public Vector3 relativeVelocity { get; }
		public ContactPoint[] contacts { get; }
	}

	/// <summary>No simulation: settings are stored and a ray hits nothing.</summary>
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			return false;
		}

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }

		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}

		public static bool GetIgnoreCollision(Collider a, Collider b) { return ignored.Contains((a, b)); }

		internal static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			ignored.Clear();
		}
	}

	/// <summary>No renderer: each call is recorded in Host.Draws.</summary>
	public static class Graphics
	{
		internal static void Record(string kind, params object[] args) { Host.Draws.Add(new DrawCall { kind = kind, args = args }); }
		public static void Blit(Texture source, RenderTexture dest) { Record("Graphics.Blit", source, dest); }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { Record("Graphics.Blit", source, dest, mat); }
		public static void DrawTexture(Rect screenRect, Texture texture) { Record("Graphics.DrawTexture", screenRect, texture); }
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; Record("Graphics.SetRenderTarget", rt); }
	}

	public static class GL
	{
		public const int LINES = 1;
		public static void Begin(int mode) { Graphics.Record("GL.Begin", mode); }
		public static void End() { Graphics.Record("GL.End"); }
		public static void Vertex(Vector3 v) { Graphics.Record("GL.Vertex", v); }
		public static void Color(Color c) { Graphics.Record("GL.Color", c); }
		public static void PushMatrix() { Graphics.Record("GL.PushMatrix"); }
		public static void PopMatrix() { Graphics.Record("GL.PopMatrix"); }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { Graphics.Record("GL.Clear", clearDepth, clearColor, backgroundColor); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawCube(Vector3 center, Vector3 size) { Graphics.Record("Gizmos.DrawCube", center, size, color); }
		public static void DrawSphere(Vector3 center, float radius) { Graphics.Record("Gizmos.DrawSphere", center, radius, color); }
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) { Graphics.Record("GUI.DrawTexture", position, image); }
	}

	/// <summary>A button returns true in the frame after the host clicks its label (Host.Click).</summary>
	public static class GUILayout
	{
		public static bool Button(string text)
		{
			Graphics.Record("GUILayout.Button", text);
			return Host.clicksNow.Remove(text);
		}

		public static void Label(string text) { Graphics.Record("GUILayout.Label", text); }
	}

	/// <summary>A real HTTP GET, started at once; it honours the standard http_proxy setting.</summary>
	public class WWW
	{
		static HttpClient client;
		static string clientProxy;
		readonly Task<(byte[], string)> request;

		public WWW(string url)
		{
			this.url = url;
			request = Fetch(Client(), url);
		}

		/// <summary>http_proxy is read at each request, so a proxy set after the first download applies.</summary>
		static HttpClient Client()
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if (client == null || proxy != clientProxy)
			{
				clientProxy = proxy;
				client = new HttpClient(string.IsNullOrEmpty(proxy) ? new HttpClientHandler() : new HttpClientHandler { Proxy = new System.Net.WebProxy(proxy) });
			}
			return client;
		}

		static async Task<(byte[], string)> Fetch(HttpClient client, string url)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
					return (body, error);
				}
			}
			catch (Exception e)
			{
				return (new byte[0], e.InnerException?.Message ?? e.Message);
			}
		}

		public string url { get; }
		public bool isDone { get { return request.IsCompleted; } }
		public byte[] bytes { get { return isDone ? request.Result.Item1 : new byte[0]; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(request.Result.Item1) : ""; } }
		public string error { get { return isDone ? request.Result.Item2 : null; } }
		public Texture2D textureNonReadable { get { return Texture2D.FromBytes(bytes); } }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}

	/// <summary>A real ICMP echo; time is -1 until a reply comes, and an unanswered ping never finishes.</summary>
	public sealed class Ping
	{
		readonly Task<System.Net.NetworkInformation.PingReply> reply;

		public Ping(string address)
		{
			ip = address;
			reply = new System.Net.NetworkInformation.Ping().SendPingAsync(address, 3000);
		}

		public string ip { get; }
		bool Answered { get { return reply.Status == TaskStatus.RanToCompletion && reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success; } }
		public bool isDone { get { return Answered; } }
		public int time { get { return Answered ? (int)reply.Result.RoundtripTime : -1; } }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	/// <summary>The engine's key numbers (the values are stored in scenes and sequences).</summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
		Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
	}
}
