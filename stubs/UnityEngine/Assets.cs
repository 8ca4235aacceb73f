// Stand-in for the Unity engine: asset types (TextAsset, Sprite, textures, AudioClip, Material, Shader) and the rendering, audio and camera components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		[SerializeField] byte[] data = new byte[0];

		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal static TextAsset FromBytes(byte[] bytes, string name) { return new TextAsset { data = bytes ?? new byte[0], name = name }; }

		public byte[] bytes { get { return data; } }
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		[SerializeField] internal int widthField, heightField;
		protected Texture() { }
		public virtual int width { get { return widthField; } set { widthField = value; } }
		public virtual int height { get { return heightField; } set { heightField = value; } }
	}

	public class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) { widthField = width; heightField = height; }
	}

	public sealed class Sprite : Object
	{
		[SerializeField] Texture2D textureField;
		[SerializeField] Rect rectField;
		[SerializeField] Vector2 pivotField;

		Sprite() { }
		/// <summary>A blank sprite with this name.</summary>
		internal static Sprite Blank(string name) { return new Sprite { name = name }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { textureField = texture, rectField = rect, pivotField = pivot, name = texture != null ? texture.name : "" };
		}

		public Texture2D texture { get { return textureField; } }
		public Rect rect { get { return rectField; } }
		public Vector2 pivot { get { return pivotField; } }
	}

	public sealed class AudioClip : Object
	{
		[SerializeField] float lengthField;
		[SerializeField] int frequencyField = 44100, channelsField = 1;

		AudioClip() { }
		/// <summary>A blank clip of this name that lasts length seconds.</summary>
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, lengthField = Math.Max(0f, length) }; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, channelsField = channels, frequencyField = frequency, lengthField = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}

		public float length { get { return lengthField; } }
		public int frequency { get { return frequencyField; } }
		public int channels { get { return channelsField; } }
		public int samples { get { return (int)(lengthField * frequencyField); } }
	}

	public sealed class Shader : Object
	{
		Shader() { }
		/// <summary>A blank shader named so (never null).</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		/// <summary>
		/// Unity keeps one ID per property name for the session; here the ID is the string's hash,
		/// which two names can share and which in .NET can differ from one run to the next.
		/// </summary>
		public static int PropertyToID(string name) { return name == null ? 0 : name.GetHashCode(); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var p in source.values) values[p.Key] = p.Value;
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public int renderQueue { get; set; } = -1;

		T Get<T>(string key, T fallback) { return values.TryGetValue(key, out var v) && v is T t ? t : fallback; }
		/// <summary>
		/// True only for names set on this material or copied into it, whereas Unity answers from
		/// the properties its shader declares.
		/// </summary>
		public bool HasProperty(string propertyName) { return values.ContainsKey(propertyName); }
		public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetInt(string propertyName, int value) { values[propertyName] = (float)value; }
		public int GetInt(string propertyName) { return (int)Get(propertyName, 0f); }
		public void SetColor(string propertyName, Color value) { values[propertyName] = value; }
		public Color GetColor(string propertyName) { return Get(propertyName, propertyName == "_Color" ? Color.white : default(Color)); }
		public void SetVector(string propertyName, Vector4 value) { values[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, default(Vector4)); }
		public void SetTexture(string propertyName, Texture value) { values[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void CopyPropertiesFromMaterial(Material mat) { foreach (var p in mat.values) values[p.Key] = p.Value; }
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class Camera : Behaviour
	{
		[SerializeField] bool orthographicField;
		[SerializeField] float orthographicSizeField = 5f, fieldOfViewField = 60f, depthField, nearClip = 0.3f, farClip = 1000f;
		[SerializeField] Color backgroundColorField = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] int cullingMaskField = -1;

		/// <summary>The first active camera tagged "MainCamera", else the first active camera, else null.</summary>
		public static Camera main
		{
			// Unity's Camera.main gives null when no enabled camera carries the MainCamera tag;
			// this stub falls back to any camera it finds.
			get
			{
				var all = FindObjectsOfType(typeof(Camera)).Cast<Camera>().ToList();
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
			}
		}
		public static Camera[] allCameras { get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().ToArray(); } }

		public bool orthographic { get { return orthographicField; } set { orthographicField = value; } }
		public float orthographicSize { get { return orthographicSizeField; } set { orthographicSizeField = value; } }
		public float fieldOfView { get { return fieldOfViewField; } set { fieldOfViewField = value; } }
		public float depth { get { return depthField; } set { depthField = value; } }
		public float nearClipPlane { get { return nearClip; } set { nearClip = value; } }
		public float farClipPlane { get { return farClip; } set { farClip = value; } }
		public Color backgroundColor { get { return backgroundColorField; } set { backgroundColorField = value; } }
		public int cullingMask { get { return cullingMaskField; } set { cullingMaskField = value; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Screen and world space are the same space here.
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, 0f), Vector3.forward); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
	}

	public class Renderer : Component
	{
		[SerializeField] bool enabledField = true;
		[SerializeField] string sortingLayerNameField = "Default";
		[SerializeField] int sortingOrderField, sortingLayerIDField;
		[SerializeField] Material materialField;

		public bool enabled { get { return enabledField; } set { enabledField = value; } }
		/// <summary>
		/// Unity reports whether some camera draws the renderer; this stub only checks that it is
		/// enabled and its object active.
		/// </summary>
		public bool isVisible { get { return enabledField && gameObject.activeInHierarchy; } }
		public string sortingLayerName { get { return sortingLayerNameField; } set { sortingLayerNameField = value; } }
		public int sortingLayerID { get { return sortingLayerIDField; } set { sortingLayerIDField = value; } }
		public int sortingOrder { get { return sortingOrderField; } set { sortingOrderField = value; } }
		/// <summary>
		/// Unity's material getter clones the shared material for this renderer on first use; here
		/// both properties share one field, so a change made through material also changes
		/// sharedMaterial.
		/// </summary>
		public Material material { get { return materialField; } set { materialField = value; } }
		public Material sharedMaterial { get { return materialField; } set { materialField = value; } }
	}

	public class ParticleSystem : Component
	{
		bool playing, paused;

		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing && !paused; } }
		/// <summary>
		/// There are no particles in this stub: the count stays 0 and Clear and Simulate do
		/// nothing, unlike Unity.
		/// </summary>
		public int particleCount { get { return 0; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; paused = false; }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { if (playing) paused = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; paused = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	/// <summary>Plays nothing; isPlaying follows Time.time: true from Play until Stop, or until the clip's length has passed when not looping.</summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip clipField;
		[SerializeField] bool loopField, muteField, playOnAwakeField = true;
		[SerializeField] float volumeField = 1f, pitchField = 1f;
		bool playing, paused;
		float startTime, pausedAt, oneShotEnd;

		public AudioClip clip { get { return clipField; } set { clipField = value; } }
		public bool loop { get { return loopField; } set { loopField = value; } }
		public bool mute { get { return muteField; } set { muteField = value; } }
		public bool playOnAwake { get { return playOnAwakeField; } set { playOnAwakeField = value; } }
		public float volume { get { return volumeField; } set { volumeField = Mathf.Clamp01(value); } }
		public float pitch { get { return pitchField; } set { pitchField = value; } }

		float Now { get { return paused ? pausedAt : Time.time; } }
		float Duration { get { return clipField == null ? 0f : clipField.length / (pitchField > 0f ? pitchField : 1f); } }

		public bool isPlaying
		{
			get
			{
				if (paused) return false;
				if (Time.time < oneShotEnd) return true;
				return playing && clipField != null && (loopField || Time.time < startTime + Duration);
			}
		}

		/// <summary>The playback position in seconds.</summary>
		public float time
		{
			get
			{
				if (!playing || clipField == null) return 0f;
				float t = Math.Max(0f, Now - startTime) * (pitchField > 0f ? pitchField : 1f);
				float len = clipField.length;
				if (len <= 0f) return 0f;
				return loopField ? t % len : Math.Min(t, len);
			}
			set { startTime = Now - value / (pitchField > 0f ? pitchField : 1f); }
		}

		public void Play() { PlayDelayed(0f); }
		/// <summary>
		/// Unity counts this delay in samples at a 44100 Hz rate, whatever the clip's own rate;
		/// this stub divides by the clip's frequency, so the two differ for clips not at 44100 Hz.
		/// </summary>
		public void Play(ulong delaySamples) { PlayDelayed(clipField != null && clipField.frequency > 0 ? (float)delaySamples / clipField.frequency : 0f); }
		public void PlayDelayed(float delay)
		{
			if (clipField == null) return;
			playing = true;
			paused = false;
			startTime = Time.time + Math.Max(0f, delay);
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
		}
		public void Stop() { playing = false; paused = false; oneShotEnd = 0f; }
		public void Pause()
		{
			if (paused || !isPlaying) return;
			paused = true;
			pausedAt = Time.time;
		}
		public void UnPause()
		{
			if (!paused) return;
			float gap = Time.time - pausedAt;
			startTime += gap;
			if (oneShotEnd > pausedAt) oneShotEnd += gap;
			paused = false;
		}
	}

	public class Canvas : Behaviour
	{
		[SerializeField] RenderMode renderModeField;
		[SerializeField] Camera worldCameraField;
		[SerializeField] int sortingOrderField, sortingLayerIDField;
		[SerializeField] string sortingLayerNameField = "Default";
		[SerializeField] bool overrideSortingField, pixelPerfectField;
		[SerializeField] float planeDistanceField = 100f, scaleFactorField = 1f;

		public RenderMode renderMode { get { return renderModeField; } set { renderModeField = value; } }
		public Camera worldCamera { get { return worldCameraField; } set { worldCameraField = value; } }
		public int sortingOrder { get { return sortingOrderField; } set { sortingOrderField = value; } }
		public int sortingLayerID { get { return sortingLayerIDField; } set { sortingLayerIDField = value; } }
		public string sortingLayerName { get { return sortingLayerNameField; } set { sortingLayerNameField = value; } }
		public bool overrideSorting { get { return overrideSortingField; } set { overrideSortingField = value; } }
		public bool pixelPerfect { get { return pixelPerfectField; } set { pixelPerfectField = value; } }
		public float planeDistance { get { return planeDistanceField; } set { planeDistanceField = value; } }
		public float scaleFactor { get { return scaleFactorField; } set { scaleFactorField = value; } }
		public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
				return root;
			}
		}
		/// <summary>
		/// Unity rebuilds layout and canvas geometry here; this stub does nothing.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float alphaField = 1f;
		[SerializeField] bool interactableField = true, blocksRaycastsField = true, ignoreParentGroupsField;

		public float alpha { get { return alphaField; } set { alphaField = Mathf.Clamp01(value); } }
		public bool interactable { get { return interactableField; } set { interactableField = value; } }
		public bool blocksRaycasts { get { return blocksRaycastsField; } set { blocksRaycastsField = value; } }
		public bool ignoreParentGroups { get { return ignoreParentGroupsField; } set { ignoreParentGroupsField = value; } }
	}

	/// <summary>There is no 3D world: every raycast misses.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float maxDistance) { return false; }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}
}
