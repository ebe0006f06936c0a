// Plain stand-in for the engine's built-in components and assets. No physics, audio or rendering
// runs: each holds what is set so the game can read it back; animations advance with scaled time
// and the camera does real perspective conversions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// AddForce changes velocity at once, by force / mass × fixedDeltaTime: force (0,10,0) on mass
	/// 2 with fixedDeltaTime 0.02 adds (0,0.1,0). The engine instead collects the force and applies
	/// it in the next physics step. Here useGravity and sleepVelocity are only stored. Sleeping is
	/// only what Sleep and WakeUp set, and AddForce does not wake the body, whereas the engine also
	/// sleeps still bodies and wakes them when a force is added.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 centerOfMass { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float sleepVelocity { get; set; }
		bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>The velocity change one physics step of this force gives.</summary>
		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
		public bool IsSleeping() { return sleeping; }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class CapsuleCollider : Collider { }

	public class Joint : Component
	{
		public float breakForce { get; set; } = float.PositiveInfinity;
		public float breakTorque { get; set; } = float.PositiveInfinity;
	}

	public class FixedJoint : Joint { }
	public class SpringJoint : Joint { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public float minDistance { get; set; } = 1f;
		public int priority { get; set; } = 128;
		public float time { get; set; }
		/// <summary>
		/// isPlaying stays true from Play until Pause or Stop, and time never advances. The
		/// engine's source stops by itself at the end of a clip that does not loop.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; time = 0f; }
	}

	public class Shader : Object
	{
		public Shader(string name) { this.name = name; }
	}

	public class Material : Object
	{
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string property) { return properties.TryGetValue(property, out object v) && v is T t ? t : default(T); }
		public void SetColor(string property, Color value) { properties[property] = value; }
		public void SetTexture(string property, Texture value) { properties[property] = value; }
		public Texture GetTexture(string property) { return Get<Texture>(property); }
		public void SetVector(string property, Vector4 value) { properties[property] = value; }
		public Vector4 GetVector(string property) { return Get<Vector4>(property); }
		public bool SetPass(int pass) { Graphics.Record("Material.SetPass", this, pass); return true; }
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; instanced = false; } }
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }

		/// <summary>As the engine does, the first use gives this renderer its own copies of its materials.</summary>
		public Material[] materials
		{
			get
			{
				if (!instanced) { shared = shared.Select(m => m ? new Material(m) : m).ToArray(); instanced = true; }
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); instanced = true; }
		}

		public Material material { get { return materials.FirstOrDefault(); } set { materials = new[] { value }; } }
	}

	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }

		public void Clear()
		{
			vertices = normals = new Vector3[0];
			tangents = new Vector4[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}

	public class Cloth : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class InteractiveCloth : Cloth { }

	public class Texture : Object
	{
		int w, h;
		protected Texture(int width, int height) { w = width; h = height; }
		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base(width, height) { }

		// The size of a downloaded PNG (other formats give an empty texture).
		internal static Texture2D FromBytes(byte[] data)
		{
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return new Texture2D(0, 0);
			return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
		}

		static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) : base(width, height) { this.depth = depth; }
		public int depth { get; }
		public int antiAliasing { get; set; } = 1;
	}

	public class MovieTexture : Texture
	{
		public MovieTexture(int width, int height, AudioClip audioClip) : base(width, height) { this.audioClip = audioClip; }
		public AudioClip audioClip { get; }
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Always true here, while the engine reports false until enough of a streamed movie has
		/// loaded.
		/// </summary>
		public bool isReadyToPlay { get { return true; } }
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}

	public struct WebCamDevice
	{
		public WebCamDevice(string name) { this.name = name; }
		public string name { get; }
	}

	public class WebCamTexture : Texture
	{
		/// <summary>No camera is attached unless the host lists one.</summary>
		public static WebCamDevice[] devices = new WebCamDevice[0];

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) : base(requestedWidth, requestedHeight)
		{
			this.deviceName = deviceName;
		}

		public string deviceName { get; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}

		public float pixelWidth { get { return targetTexture ? targetTexture.width : Screen.width * rect.width; } }
		public float pixelHeight { get { return targetTexture ? targetTexture.height : Screen.height * rect.height; } }
		public float aspect { get { return pixelHeight == 0f ? 1f : pixelWidth / pixelHeight; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3((2f * v.x - 1f) * tan * aspect * v.z, (2f * v.y - 1f) * tan * v.z, v.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>
		/// Divides by the camera's pixel size only, without subtracting the corner of its rect. For
		/// a camera with rect (0.5, 0, 0.5, 1) on a 1000-pixel-wide screen, screen x 750 gives
		/// viewport x 1.5 here (750 / 500). The engine measures from the camera's own left edge and
		/// gives 0.5.
		/// </summary>
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference r) { return !ReferenceEquals(r, null); }
		public static bool operator ==(TrackedReference a, TrackedReference b) { return ReferenceEquals(a, b); }
		public static bool operator !=(TrackedReference a, TrackedReference b) { return !ReferenceEquals(a, b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
	}

	public class AnimationClip : Object
	{
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
		{
			this.name = name;
			this.length = length;
			this.wrapMode = wrapMode;
		}

		public float length { get; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationClip clipData;
		internal float targetWeight, fadeRate;
		internal bool fadingOut;

		public string name { get; internal set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clipData.length; } }
		public float normalizedTime { get { return length == 0f ? 0f : time / length; } set { time = value * length; } }
		public float normalizedSpeed { get { return length == 0f ? 0f : speed / length; } set { speed = value * length; } }

		internal void FadeTo(float target, float fadeLength)
		{
			targetWeight = target;
			fadeRate = fadeLength <= 0f ? float.PositiveInfinity : Mathf.Abs(target - weight) / fadeLength;
		}
	}

	/// <summary>Clips the host adds play, fade, blend and queue as states that advance with scaled time.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		List<string> queue = new List<string>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public void AddClip(AnimationClip newClip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			WrapMode mode = newClip.wrapMode != WrapMode.Default ? newClip.wrapMode : wrapMode;
			states.Add(new AnimationState { name = newName, clipData = newClip, wrapMode = mode });
			if (clip == null) clip = newClip;
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		/// <summary>Plays the state and stops the others of its layer; a state already playing is not rewound.</summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState other in states.Where(o => o != s && o.layer == s.layer)) Halt(other);
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = s.targetWeight = 1f;
			s.fadingOut = false;
			return true;
		}

		public void CrossFade(string name, float fadeLength)
		{
			AnimationState s = this[name];
			if (s == null) return;
			foreach (AnimationState other in states.Where(o => o != s && o.layer == s.layer && o.enabled))
			{
				other.FadeTo(0f, fadeLength);
				other.fadingOut = true;
			}
			if (!s.enabled) { s.time = 0f; s.weight = 0f; }
			s.enabled = true;
			s.fadingOut = false;
			s.FadeTo(1f, fadeLength);
		}

		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = this[name];
			if (s == null) return;
			if (!s.enabled) { s.time = 0f; s.weight = 0f; }
			s.enabled = true;
			s.fadingOut = false;
			s.FadeTo(targetWeight, fadeLength);
		}

		/// <summary>Plays the state once the states now playing have finished.</summary>
		public AnimationState PlayQueued(string name)
		{
			if (!isPlaying) Play(name);
			else queue.Add(name);
			// Returns the state itself, whereas the engine makes a separate copy of the state for
			// the queued play and returns that.
			return this[name];
		}

		/// <summary>
		/// fadeLength is ignored: the queued state starts at full weight with no fade, where the
		/// engine cross-fades into it.
		/// </summary>
		public AnimationState CrossFadeQueued(string name, float fadeLength) { return PlayQueued(name); }

		public void Stop() { foreach (AnimationState s in states) Halt(s); queue.Clear(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) Halt(s); }

		static void Halt(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
			s.fadingOut = false;
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.Where(s => s.enabled).ToList())
			{
				s.time += dt * s.speed;
				if (s.weight != s.targetWeight)
				{
					float step = s.fadeRate * dt;
					s.weight = Mathf.Abs(s.targetWeight - s.weight) <= step ? s.targetWeight : s.weight + Mathf.Sign(s.targetWeight - s.weight) * step;
				}
				if (s.fadingOut && s.weight <= 0f) { Halt(s); continue; }
				if (s.length <= 0f || s.time < s.length) continue;
				switch (s.wrapMode)
				{
					case WrapMode.Loop: s.time %= s.length; break;
					case WrapMode.PingPong: break;
					case WrapMode.ClampForever: s.time = s.length; break;
					default: Halt(s); break;
				}
			}
			if (queue.Count > 0 && !isPlaying)
			{
				string next = queue[0];
				queue.RemoveAt(0);
				Play(next);
			}
		}
	}
}
