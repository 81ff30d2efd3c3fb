// Stand-in for the engine: renderers, materials, textures, cameras, particles and audio (state only; no pixels, no sound).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];
		/// <summary>
		/// This is true whenever the renderer is enabled and active, unlike Unity, where a camera
		/// must also see the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		// Reading material(s) gives this renderer its own copy of each shared material, once.
		Material Own(int i)
		{
			Material m = mats[i];
			if (m != null && m.owner != this) { mats[i] = m = new Material(m) { owner = this }; m.name += " (Instance)"; }
			return m;
		}
		public Material material
		{
			get { Engine.Check(this); return mats.Length == 0 ? null : Own(0); }
			set { Engine.Check(this); if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material[] materials
		{
			get { Engine.Check(this); for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set { Engine.Check(this); mats = (Material[])value.Clone(); }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Shader : Object
	{
		Shader() { }
		/// <summary>
		/// Returns a new shader for any name, unlike Unity, which gives null when no shader has
		/// that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		public Shader shader;
		[NonSerialized] internal Renderer owner;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures); offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
	public class RenderTexture : Texture { }
	public class Texture2D : Texture
	{
		TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
		/// <summary>
		/// Leaves the texture unchanged, unlike Unity, which copies pixels from the screen into it.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		// A blank (all zero) image of the texture's size.
		public byte[] EncodeToPNG()
		{
			int n = format == TextureFormat.RGB24 ? 3 : 4;
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal)) zs.Write(new byte[(width * n + 1) * height]);
			var ihdr = new byte[13];
			BE(ihdr, 0, width); BE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = (byte)(n == 3 ? 2 : 6);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[data.Length + 12];
			BE(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint c = 0xFFFFFFFF;
			for (int i = 4; i < b.Length - 4; i++) { c ^= b[i]; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
			BE(b, b.Length - 4, (int)~c);
			s.Write(b, 0, b.Length);
		}
		static void BE(byte[] b, int at, int v) { for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i)); }
	}

	public class Sprite : Object
	{
		Sprite() { }
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>
		/// The pivot is dropped, unlike Unity, where the sprite keeps it.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor, ambientLight;
		public static float fogStartDistance, fogEndDistance = 300f;
	}
	public static class Graphics
	{
		/// <summary>
		/// Copies nothing, unlike Unity, which draws source into dest.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat = null) { }
	}

	// A perspective camera looking down its local +z onto Screen.width x Screen.height.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, depth;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().OrderBy(c => c.depth).ToArray(); } }
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		float Scale { get { return Screen.height / 2f / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float s = Scale / l.z;
			return new Vector3(Screen.width / 2f + l.x * s, Screen.height / 2f + l.y * s, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float s = p.z / Scale;
			return transform.position + transform.rotation * new Vector3((p.x - Screen.width / 2f) * s, (p.y - Screen.height / 2f) * s, p.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(o, o - transform.position);
		}
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public float playbackSpeed = 1f;
		[NonSerialized] bool playing;
		public bool isPlaying { get { Engine.Check(this); return playing; } }
		public void Play() { Engine.Check(this); playing = true; }
		public void Stop() { Engine.Check(this); playing = false; }
		public void Simulate(float t) { Engine.Check(this); playing = false; }
		void OnEnable() { if (playOnAwake) playing = true; }
		void OnDisable() { playing = false; }
	}

	public class AudioClip : Object
	{
		AudioClip() { }
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}
	public class AudioListener : Behaviour
	{
		public static bool pause;
		public static float volume = 1f;
	}
	// Plays for the clip's length in real time times pitch; one-shots count as playing too.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		[NonSerialized] public float time;
		[NonSerialized] bool playing, paused;
		[NonSerialized] List<float> shots = new List<float>();
		float Length(AudioClip c) { return c == null ? 0f : c.length; }
		public bool isPlaying { get { Engine.Check(this); return (playing && !paused) || shots.Count > 0; } }
		bool CanPlay()
		{
			Engine.Check(this);
			if (!isActiveAndEnabled) Debug.LogWarning("Can not play a disabled audio source");
			return isActiveAndEnabled;
		}
		public void Play() { if (!CanPlay()) return; paused = false; time = 0f; playing = Length(clip) > 0f; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (CanPlay() && Length(clip) > 0f) shots.Add(clip.length); }
		public void Pause() { Engine.Check(this); paused = playing; }
		public void Stop() { Engine.Check(this); Halt(); }
		void Halt() { playing = paused = false; time = 0f; shots.Clear(); }
		void OnEnable() { if (playOnAwake) Play(); }
		void OnDisable() { Halt(); }
		internal override void EngineUpdate()
		{
			if (AudioListener.pause || paused) return;
			float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
			for (int i = shots.Count - 1; i >= 0; i--) if ((shots[i] -= dt) <= 0f) shots.RemoveAt(i);
			if (!playing) return;
			float len = Length(clip);
			time += dt;
			if (len <= 0f || (time >= len && !loop)) { playing = false; time = 0f; }
			else if (time >= len) time %= len;
		}
	}
}
