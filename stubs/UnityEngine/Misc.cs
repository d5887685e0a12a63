// Stand-in for the Unity engine (UnityEngine): a plain replacement so the game's scripts run here; not the engine.
// Rendering data, cameras, animation, audio, PlayerPrefs, Application, Resources and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Material(string name) { this.name = name; }

		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float value; return m_floats.TryGetValue(propertyName, out value) ? value : 0; }
	}

	public class Font : Object
	{
		public Material material;
	}

	/// <summary>Draws nothing; its bounds are a box of the host-set size (scaled) around the transform.</summary>
	public class Renderer : Component
	{
		/// <summary>Set by the host: the drawn size before scaling.</summary>
		public Vector3 size = Vector3.one;
		[SerializeField] Material m_material;

		public Material material
		{
			get { if (m_material == null) m_material = new Material("Default-Material"); return m_material; }
			set { m_material = value; }
		}

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	/// <summary>A text; AddComponent&lt;TextMesh&gt;() also adds a MeshRenderer when there is none.</summary>
	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public Color color = Color.white;
	}

	/// <summary>An orthographic camera looking along +z (cameras are not rotated here).</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		[SerializeField] float m_aspect;

		/// <summary>Screen.width / Screen.height unless set.</summary>
		public float aspect { get { return m_aspect > 0 ? m_aspect : (float)Screen.width / Screen.height; } set { m_aspect = value; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>The enabled cameras of active scene objects.</summary>
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (GameObject go in EngineHost.ActiveObjects())
					foreach (Component c in go.m_components)
						if (c is Camera && ((Camera)c).enabled)
							cameras.Add((Camera)c);
				return cameras.ToArray();
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = transform.position
				+ Vector3.right * ((position.x / pixelWidth - 0.5f) * 2 * orthographicSize * aspect)
				+ Vector3.up * ((position.y / pixelHeight - 0.5f) * 2 * orthographicSize);
			return new Ray(origin, Vector3.forward);
		}

		/// <summary>The inverse of ScreenPointToRay; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(
				((position.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * pixelWidth,
				((position.y - c.y) / (2 * orthographicSize) + 0.5f) * pixelHeight,
				position.z - c.z);
		}
	}

	public class AnimationClip : Object { }

	/// <summary>Plays nothing; remembers the last clip played.</summary>
	public class Animation : Behaviour
	{
		string m_playing;

		public bool Play(string animation) { m_playing = animation; return true; }
		public bool IsPlaying(string name) { return m_playing == name; }
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>A curve through its keys (in time order), linear between keys and flat past the ends.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public class AudioClip : Object { }

	/// <summary>Plays nothing; isPlaying is true once Play was called.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		bool m_playing;

		public bool isPlaying { get { return m_playing; } }
		public void Play() { m_playing = true; }
	}

	/// <summary>Saved values, kept in memory and in "playerprefs.txt" (JSON) under Application.persistentDataPath; Save writes the file.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		/// <summary>Each value is stored with a type letter in front: "s" string, "i" int.</summary>
		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values == null)
					s_values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return s_values;
			}
		}

		public static void SetString(string key, string value) { Values[key] = "s" + value; }
		public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) && v[0] == 's' ? v.Substring(1) : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
		public static int GetInt(string key, int defaultValue = 0) { string v; return Values.TryGetValue(key, out v) && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		/// <summary>Removes every key, from memory and from the file.</summary>
		public static void DeleteAll()
		{
			s_values = new Dictionary<string, string>();
			File.Delete(FilePath);
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

		/// <summary>Drops the values in memory; they are read from the file again when next used.</summary>
		internal static void Unload() { s_values = null; }
	}

	public static class Application
	{
		/// <summary>$UNITY_PERSISTENT_DATA_PATH if set, else "runner-data" in the temp folder; created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Path.GetTempPath(), "runner-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>At the end of the frame (at once outside a frame): destroys the scene but the DontDestroyOnLoad objects, then runs the scene builder the host registered under name.</summary>
		public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }
	}

	public static class Resources
	{
		/// <summary>The asset registered under path, else a blank placeholder GameObject asset named by the path's last part (kept for next time).</summary>
		public static Object Load(string path) { return EngineHost.LoadAsset(path); }
	}

	/// <summary>Writes to standard error.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}
}
