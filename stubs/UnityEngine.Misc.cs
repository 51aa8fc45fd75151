// Stand-in for part of the Unity engine (UnityEngine: Debug, Application, PlayerPrefs, Input, Screen, LayerMask,
// Physics and colliders, Rigidbody, Camera, renderers, materials, textures, sprites, ParticleSystem, Canvas,
// CanvasGroup and the inspector attributes), written for this project so the game's scripts run without Unity.
// Unity's own components keep their state in [SerializeField] fields so that Instantiate copies it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// The kind of a log message (Unity's numbering).
	/// </summary>
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	/// <summary>
	/// Logging. Every message goes to Application.logMessageReceived and is written to Output.
	/// </summary>
	public static class Debug
	{
		/// <summary>
		/// Where messages are written (Console.Out by default; null writes nothing).
		/// </summary>
		public static TextWriter Output = Console.Out;

		static readonly object writeLock = new object();

		public static void Log(object message)
		{
			Send(LogType.Log, Text(message), null);
		}

		public static void LogWarning(object message)
		{
			Send(LogType.Warning, Text(message), null);
		}

		public static void LogError(object message)
		{
			Send(LogType.Error, Text(message), null);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Send(LogType.Log, string.Format(format, args), null);
		}

		/// <summary>
		/// Logs an exception as Unity does: "Type: message", with the exception's own stack trace.
		/// </summary>
		public static void LogException(Exception exception)
		{
			Send(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
		}

		/// <summary>
		/// Draws nothing (there is no scene view).
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true)
		{
		}

		/// <summary>
		/// Draws nothing (there is no scene view).
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
		{
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		static void Send(LogType type, string condition, string stackTrace)
		{
			TextWriter output = Output;
			if (output != null)
			{
				lock (writeLock)
				{
					switch (type)
					{
						case LogType.Warning:
							output.WriteLine("Warning: " + condition);
							break;
						case LogType.Error:
						case LogType.Assert:
							output.WriteLine("Error: " + condition);
							break;
						case LogType.Exception:
							output.WriteLine(condition);
							if (stackTrace.Length > 0)
							{
								output.WriteLine(stackTrace);
							}
							break;
						default:
							output.WriteLine(condition);
							break;
					}
				}
			}
			if (Application.HasLogListeners)
			{
				Application.RaiseLog(condition, stackTrace ?? CallerStack(), type);
			}
		}

		/// <summary>
		/// The calling code's stack, one "Type:Method()" a line, as Unity gives it to log listeners.
		/// </summary>
		static string CallerStack()
		{
			var trace = new System.Diagnostics.StackTrace(1, false);
			var text = new StringBuilder();
			foreach (var frame in trace.GetFrames())
			{
				var method = frame.GetMethod();
				if (method == null || method.DeclaringType == typeof(Debug))
				{
					continue;
				}
				text.Append(method.DeclaringType != null ? method.DeclaringType.FullName : "?");
				text.Append(':');
				text.Append(method.Name);
				text.Append("()\n");
			}
			return text.ToString();
		}
	}

	/// <summary>
	/// The running program: its data folders and the log event.
	/// </summary>
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>
		/// Raised for every Debug.Log* call.
		/// </summary>
		public static event LogCallback logMessageReceived;

		static string persistentPath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "UnityStandIn", "HexTactics");

		/// <summary>
		/// The program's output folder, without a trailing slash.
		/// </summary>
		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		/// <summary>
		/// dataPath + "/StreamingAssets": the shipped data files.
		/// </summary>
		public static string streamingAssetsPath
		{
			get { return dataPath + "/StreamingAssets"; }
		}

		/// <summary>
		/// The folder that keeps the player's saved data (PlayerPrefs). The host or a test may set it.
		/// Like Unity's, it exists whenever it is read (it is created if missing).
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set { persistentPath = value; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		internal static bool HasLogListeners
		{
			get { return logMessageReceived != null; }
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	/// <summary>
	/// Saved settings, kept in the file "PlayerPrefs.txt" in Application.persistentDataPath. The file is
	/// read on first use and whenever that folder changes, and written again after every change.
	/// </summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";

		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFolder;

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Load().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Load().TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Load().TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Load()[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Load()[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Load()[key] = value ?? string.Empty;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Load().ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Load().Remove(key))
			{
				Save();
			}
		}

		public static void DeleteAll()
		{
			Load().Clear();
			Save();
		}

		/// <summary>
		/// Writes every key to the file (a temporary file first, then moved over the old one).
		/// </summary>
		public static void Save()
		{
			Load();
			Directory.CreateDirectory(loadedFolder);
			var text = new StringBuilder();
			foreach (var pair in values)
			{
				string type;
				string value;
				if (pair.Value is int i)
				{
					type = "int";
					value = i.ToString(CultureInfo.InvariantCulture);
				}
				else if (pair.Value is float f)
				{
					type = "float";
					value = f.ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "string";
					value = (string)pair.Value;
				}
				text.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
			}
			string path = Path.Combine(loadedFolder, FileName);
			string temporary = path + ".tmp";
			File.WriteAllText(temporary, text.ToString(), new UTF8Encoding(false));
			File.Move(temporary, path, true);
		}

		/// <summary>
		/// The keys of the current persistentDataPath, read from its file when that folder changed.
		/// </summary>
		static Dictionary<string, object> Load()
		{
			string folder = Application.persistentDataPath;
			if (folder == loadedFolder)
			{
				return values;
			}
			values.Clear();
			loadedFolder = folder;
			string path = Path.Combine(folder, FileName);
			if (!File.Exists(path))
			{
				return values;
			}
			foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n'))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[0]);
				string value = Unescape(parts[2]);
				switch (parts[1])
				{
					case "int":
						values[key] = int.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "float":
						values[key] = float.Parse(value, CultureInfo.InvariantCulture);
						break;
					default:
						values[key] = value;
						break;
				}
			}
			return values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var text = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					i++;
					switch (s[i])
					{
						case 't': text.Append('\t'); break;
						case 'n': text.Append('\n'); break;
						case 'r': text.Append('\r'); break;
						default: text.Append(s[i]); break;
					}
				}
				else
				{
					text.Append(c);
				}
			}
			return text.ToString();
		}
	}

	/// <summary>
	/// Key codes (Unity's numbers).
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	/// <summary>
	/// The stage of a touch.
	/// </summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	/// <summary>
	/// One finger on the screen.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Keyboard, mouse and touch input, set by the host for one frame and cleared at the frame's end
	/// (held keys and the held mouse button stay until released).
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static bool mouseHeld;
		static bool mouseDown;
		static bool mouseUp;
		static bool mouseClicked;
		static Vector3 mouse;
		static Touch[] currentTouches = new Touch[0];

		/// <summary>
		/// True while the key is held, and in the frame it was pressed.
		/// </summary>
		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key) || pressed.Contains(key);
		}

		/// <summary>
		/// True in the frame the key went down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		/// <summary>
		/// True in the frame the key was released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return up.Contains(key);
		}

		/// <summary>
		/// True while mouse button 0 is held, and in the frame of a click. Other buttons are never down.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && (mouseHeld || mouseClicked);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}

		/// <summary>
		/// The mouse position in pixels (origin at the bottom left); it follows the first touch.
		/// </summary>
		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		/// <summary>
		/// The touches of this frame (a new array each call).
		/// </summary>
		public static Touch[] touches
		{
			get { return (Touch[])currentTouches.Clone(); }
		}

		public static int touchCount
		{
			get { return currentTouches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return currentTouches[index];
		}

		/// <summary>
		/// Host: the key is pressed this frame (GetKeyDown and GetKey are true until the frame ends).
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			down.Add(key);
			pressed.Add(key);
		}

		/// <summary>
		/// Host: the key is held from now on (true) or released (false); the change is seen by
		/// GetKeyDown / GetKeyUp this frame.
		/// </summary>
		public static void HoldKey(KeyCode key, bool hold)
		{
			if (hold)
			{
				if (held.Add(key))
				{
					down.Add(key);
				}
			}
			else if (held.Remove(key))
			{
				up.Add(key);
			}
		}

		/// <summary>
		/// Host: moves the mouse; down presses button 0 (held until an up), up releases it. Both at
		/// once is a click within this frame.
		/// </summary>
		public static void SetMouse(Vector3 position, bool down, bool up)
		{
			mouse = position;
			if (down)
			{
				mouseDown = true;
				mouseHeld = true;
			}
			if (up)
			{
				if (mouseHeld)
				{
					mouseClicked = true;
				}
				mouseUp = true;
				mouseHeld = false;
			}
		}

		/// <summary>
		/// Host: the touches of this frame. As in Unity, the first touch also moves the mouse, and its
		/// Began / Ended (or Canceled) phase presses / releases mouse button 0.
		/// </summary>
		public static void SetTouches(Touch[] touches)
		{
			currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
			if (currentTouches.Length > 0)
			{
				Touch first = currentTouches[0];
				bool began = first.phase == TouchPhase.Began;
				bool ended = first.phase == TouchPhase.Ended || first.phase == TouchPhase.Canceled;
				SetMouse(first.position, began, ended);
			}
		}

		/// <summary>
		/// Called by the player loop at the end of each frame: the one-frame states end.
		/// </summary>
		internal static void ClearFrame()
		{
			down.Clear();
			up.Clear();
			pressed.Clear();
			mouseDown = false;
			mouseUp = false;
			mouseClicked = false;
			currentTouches = new Touch[0];
		}

		/// <summary>
		/// Called by Host.Reset: everything is released and the mouse goes back to (0, 0).
		/// </summary>
		internal static void Reset()
		{
			ClearFrame();
			held.Clear();
			mouseHeld = false;
			mouse = Vector3.zero;
		}
	}

	/// <summary>
	/// The screen size in pixels. The game is laid out for a portrait 1080 x 1920 screen, which is the
	/// default; the host may set another.
	/// </summary>
	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	/// <summary>
	/// A set of layers as a bit mask, and the project's layer names.
	/// </summary>
	public struct LayerMask
	{
		static readonly string[] names = BuildNames();

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		/// <summary>
		/// The layer number of a name, or -1 when no layer has it.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}

		/// <summary>
		/// The name of a layer number, or "" when it has none.
		/// </summary>
		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < names.Length && names[layer] != null ? names[layer] : string.Empty;
		}

		/// <summary>
		/// The mask with the bits of the named layers (unknown names are left out).
		/// </summary>
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}

		static string[] BuildNames()
		{
			var table = new string[32];
			table[0] = "Default";
			table[1] = "TransparentFX";
			table[2] = "Ignore Raycast";
			table[4] = "Water";
			table[5] = "UI";
			table[8] = "Card1";
			table[9] = "Stage";
			return table;
		}
	}

	/// <summary>
	/// Where a ray met a collider.
	/// </summary>
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }

		public Rigidbody rigidbody
		{
			get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
		}

		/// <summary>
		/// The Transform of the Rigidbody the collider belongs to, else of the collider itself.
		/// </summary>
		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null)
				{
					return body.transform;
				}
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	/// <summary>
	/// Ray casts against the colliders of the scene: every enabled Collider on an active GameObject.
	/// As in Unity, a collider that contains the ray's origin is not hit, and the default layer mask
	/// leaves out the "Ignore Raycast" layer.
	/// </summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(origin, direction, maxDistance, layerMask, out RaycastHit hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(origin, direction, maxDistance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(ray.origin, ray.direction, maxDistance, layerMask, out RaycastHit hit);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);
		}

		/// <summary>
		/// Every collider the ray meets within maxDistance, nearest first.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
		}

		static bool Nearest(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit hit in Cast(origin, direction, maxDistance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon)
			{
				return hits;
			}
			var ray = new Ray(origin, direction);
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!collider.enabled || !collider.gameObject.activeInHierarchy)
				{
					continue;
				}
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
				{
					continue;
				}
				if (collider.Raycast(ray, out RaycastHit hit, maxDistance))
				{
					hits.Add(hit);
				}
			}
			return hits;
		}
	}

	/// <summary>
	/// The base of the colliders. A plain Collider has no shape and is never hit.
	/// </summary>
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>
		/// The Rigidbody on this GameObject or its nearest parent that has one.
		/// </summary>
		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>
		/// The world-space axis-aligned box around the collider.
		/// </summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>
		/// Casts the ray against this collider alone (whatever its layer or state).
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return CastRay(ray, maxDistance, out hitInfo);
		}

		internal virtual bool CastRay(Ray ray, float maxDistance, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	/// <summary>
	/// A box collider: a box of size (times the Transform's lossyScale) around center (a local point),
	/// turned with the Transform's rotation; unturned, it is the axis-aligned box
	/// position + center * lossyScale, size * lossyScale.
	/// </summary>
	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		public override Bounds bounds
		{
			get
			{
				Quaternion rotation = transform.rotation;
				Vector3 half = HalfSize();
				Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
				Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
				Vector3 az = rotation * new Vector3(0f, 0f, half.z);
				var extents = new Vector3(
					Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
					Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
					Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(WorldCenter(), extents * 2f);
			}
		}

		internal override bool CastRay(Ray ray, float maxDistance, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			Quaternion rotation = transform.rotation;
			Quaternion inverse = Quaternion.Inverse(rotation);
			Vector3 half = HalfSize();
			Vector3 o = inverse * (ray.origin - WorldCenter());
			Vector3 d = inverse * ray.direction;

			double tMin = double.NegativeInfinity;
			double tMax = double.PositiveInfinity;
			int hitAxis = -1;
			float hitSign = 0f;
			for (int i = 0; i < 3; i++)
			{
				double oi = o[i], di = d[i], hi = half[i];
				if (Math.Abs(di) < 1e-12)
				{
					if (oi < -hi || oi > hi)
					{
						return false;
					}
					continue;
				}
				double t1 = (-hi - oi) / di;
				double t2 = (hi - oi) / di;
				if (t1 > t2)
				{
					double swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					hitAxis = i;
					hitSign = di > 0 ? -1f : 1f;
				}
				if (t2 < tMax)
				{
					tMax = t2;
				}
				if (tMin > tMax)
				{
					return false;
				}
			}
			// Behind the ray, or the origin is inside the box (Unity reports no hit then), or too far.
			if (hitAxis < 0 || tMin < 0.0 || tMin > maxDistance)
			{
				return false;
			}
			Vector3 localNormal = Vector3.zero;
			localNormal[hitAxis] = hitSign;
			hitInfo.m_Collider = this;
			hitInfo.m_Distance = (float)tMin;
			hitInfo.m_Point = ray.GetPoint((float)tMin);
			hitInfo.m_Normal = rotation * localNormal;
			return true;
		}

		Vector3 WorldCenter()
		{
			return transform.TransformPoint(m_Center);
		}

		Vector3 HalfSize()
		{
			Vector3 s = Vector3.Scale(m_Size, transform.lossyScale);
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
		}
	}

	/// <summary>
	/// A physics body. There is no simulation: its values are plain state.
	/// </summary>
	public class Rigidbody : Component
	{
		[SerializeField] Vector3 m_Velocity;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] bool m_UseGravity = true;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public bool isKinematic
		{
			get { return m_IsKinematic; }
			set { m_IsKinematic = value; }
		}

		public bool useGravity
		{
			get { return m_UseGravity; }
			set { m_UseGravity = value; }
		}
	}

	/// <summary>
	/// A camera: a perspective (or orthographic) view from its Transform, looking along its forward,
	/// onto the screen (or its targetTexture). Render draws nothing.
	/// </summary>
	public class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] bool m_Orthographic;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] float m_NearClipPlane = 0.3f;
		[SerializeField] float m_FarClipPlane = 1000f;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] RenderTexture m_TargetTexture;

		/// <summary>
		/// The first active, enabled camera tagged "MainCamera"; when none is tagged, the first active,
		/// enabled camera; null when there is none.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (!camera.enabled || !camera.gameObject.activeInHierarchy)
					{
						continue;
					}
					if (camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
					if (first == null)
					{
						first = camera;
					}
				}
				return first;
			}
		}

		/// <summary>
		/// The vertical field of view in degrees.
		/// </summary>
		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		/// <summary>
		/// Half the view's height in world units, when orthographic.
		/// </summary>
		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		public float nearClipPlane
		{
			get { return m_NearClipPlane; }
			set { m_NearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_FarClipPlane; }
			set { m_FarClipPlane = value; }
		}

		public int cullingMask
		{
			get { return m_CullingMask; }
			set { m_CullingMask = value; }
		}

		public RenderTexture targetTexture
		{
			get { return m_TargetTexture; }
			set { m_TargetTexture = value; }
		}

		/// <summary>
		/// The texture the camera renders into: its targetTexture (null when it renders to the screen).
		/// </summary>
		public RenderTexture activeTexture
		{
			get { return m_TargetTexture; }
		}

		public int pixelWidth
		{
			get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
		}

		public int pixelHeight
		{
			get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
		}

		public float aspect
		{
			get { return (float)pixelWidth / pixelHeight; }
		}

		/// <summary>
		/// Draws nothing.
		/// </summary>
		public void Render()
		{
		}

		/// <summary>
		/// The ray from the near plane through a screen point (pixels, origin at the bottom left).
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = 2f * position.x / pixelWidth - 1f;
			float ny = 2f * position.y / pixelHeight - 1f;
			Quaternion rotation = transform.rotation;
			Vector3 eye = transform.position;
			if (m_Orthographic)
			{
				Vector3 local = new Vector3(nx * m_OrthographicSize * aspect, ny * m_OrthographicSize, m_NearClipPlane);
				return new Ray(eye + rotation * local, rotation * Vector3.forward);
			}
			float tanHalf = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 viewDirection = new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
			return new Ray(eye + rotation * (viewDirection * m_NearClipPlane), rotation * viewDirection);
		}

		/// <summary>
		/// Where a world point shows on the screen: x, y in pixels from the bottom left, z its depth
		/// in world units in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx, ny;
			if (m_Orthographic)
			{
				nx = local.x / (m_OrthographicSize * aspect);
				ny = local.y / m_OrthographicSize;
			}
			else
			{
				float tanHalf = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
				nx = local.x / (local.z * tanHalf * aspect);
				ny = local.y / (local.z * tanHalf);
			}
			return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
		}
	}

	/// <summary>
	/// Screen-space helpers for UI.
	/// </summary>
	public static class RectTransformUtility
	{
		/// <summary>
		/// The screen point of a world point as seen by cam; without a camera, the point's x and y.
		/// </summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
			{
				return new Vector2(worldPoint.x, worldPoint.y);
			}
			return cam.WorldToScreenPoint(worldPoint);
		}
	}

	/// <summary>
	/// A shader, known by name only.
	/// </summary>
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// The shader of that name (the same object for the same name).
		/// </summary>
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader shader))
			{
				shader = new Shader();
				shader.name = name;
				shaders[name] = shader;
			}
			return shader;
		}
	}

	/// <summary>
	/// A material: a shader and its property values (floats and colours by name).
	/// </summary>
	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			colors["_Color"] = Color.white;
		}

		/// <summary>
		/// A copy of source with its shader, name and values.
		/// </summary>
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
		}

		/// <summary>
		/// The "_Color" property.
		/// </summary>
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>
		/// The value of a float property (0 when it was never set).
		/// </summary>
		public float GetFloat(string name)
		{
			return floats.TryGetValue(name, out float value) ? value : 0f;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		/// <summary>
		/// The value of a colour property (clear when it was never set).
		/// </summary>
		public Color GetColor(string name)
		{
			return colors.TryGetValue(name, out Color value) ? value : Color.clear;
		}

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}
	}

	/// <summary>
	/// What draws a mesh, with its materials. Reading material or materials gives this renderer its
	/// own copies of the shared materials (once), as Unity does; sharedMaterial is the slot itself.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];

		[NonSerialized] readonly HashSet<Material> ownCopies = new HashSet<Material>();

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>
		/// The first material, copied for this renderer the first time it is read.
		/// </summary>
		public Material material
		{
			get { return m_Materials.Length > 0 ? OwnCopy(0) : null; }
			set { sharedMaterial = value; }
		}

		/// <summary>
		/// All materials, each copied for this renderer the first time it is read (a new array).
		/// </summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
				{
					OwnCopy(i);
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		Material OwnCopy(int index)
		{
			Material shared = m_Materials[index];
			if (shared == null || ownCopies.Contains(shared))
			{
				return shared;
			}
			var copy = new Material(shared);
			copy.name = shared.name + " (Instance)";
			ownCopies.Add(copy);
			m_Materials[index] = copy;
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>
	/// The pixel formats of textures.
	/// </summary>
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	/// <summary>
	/// The base of textures: a size in pixels.
	/// </summary>
	public class Texture : Object
	{
		[SerializeField] int m_Width;
		[SerializeField] int m_Height;

		public virtual int width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public virtual int height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}
	}

	/// <summary>
	/// A texture the program writes pixels into (kept in memory).
	/// </summary>
	public class Texture2D : Texture
	{
		Color[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
			{
				pixels[y * width + x] = color;
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		/// <summary>
		/// Sets every pixel, row by row from the bottom left (colors needs width * height entries).
		/// </summary>
		public void SetPixels(Color[] colors)
		{
			if (colors.Length < pixels.Length)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			Array.Copy(colors, pixels, pixels.Length);
		}

		/// <summary>
		/// Copies the source rectangle of RenderTexture.active (or the screen) to (destX, destY). Nothing
		/// is ever drawn here, so the pixels read are clear.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			int w = (int)source.width;
			int h = (int)source.height;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					SetPixel(destX + x, destY + y, Color.clear);
				}
			}
		}

		/// <summary>
		/// Uploads the pixels (nothing to do here).
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}
	}

	/// <summary>
	/// A texture a camera renders into.
	/// </summary>
	public class RenderTexture : Texture
	{
		[SerializeField] int m_Depth;

		/// <summary>
		/// The render texture that ReadPixels reads from (null: the screen).
		/// </summary>
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			m_Depth = depth;
		}

		public int depth
		{
			get { return m_Depth; }
			set { m_Depth = value; }
		}
	}

	/// <summary>
	/// A rectangle of a texture shown as a 2D image.
	/// </summary>
	public class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;
		Vector2 m_Pivot;
		float m_PixelsPerUnit;

		/// <summary>
		/// A sprite of rect within texture; pivot is relative to the rect (0.5, 0.5 = centre).
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			var sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.m_Rect = rect;
			sprite.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.m_PixelsPerUnit = pixelsPerUnit;
			return sprite;
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }

		/// <summary>
		/// The pivot in pixels from the rect's bottom left.
		/// </summary>
		public Vector2 pivot { get { return m_Pivot; } }

		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
	}

	/// <summary>
	/// A particle effect. Nothing is drawn: it only keeps whether it is playing, paused or stopped.
	/// Play, Stop and Clear act on the child particle systems too unless withChildren is false.
	/// </summary>
	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;
		[NonSerialized] bool paused;

		public bool isPlaying { get { return playing; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing && !paused; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.playing = true;
				system.paused = false;
			}
		}

		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (system.playing)
				{
					system.playing = false;
					system.paused = true;
				}
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.playing = false;
				system.paused = false;
			}
		}

		/// <summary>
		/// Removes the particles (there are none to remove).
		/// </summary>
		public void Clear(bool withChildren = true)
		{
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			if (!withChildren)
			{
				return new[] { this };
			}
			return gameObject.GetComponentsInChildren<ParticleSystem>(true);
		}
	}

	/// <summary>
	/// A UI canvas; sortingOrder orders canvases (higher on top).
	/// </summary>
	public class Canvas : Behaviour
	{
		[SerializeField] int m_SortingOrder;

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}
	}

	/// <summary>
	/// Fades and locks a whole UI branch.
	/// </summary>
	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public bool blocksRaycasts
		{
			get { return m_BlocksRaycasts; }
			set { m_BlocksRaycasts = value; }
		}

		public bool ignoreParentGroups
		{
			get { return m_IgnoreParentGroups; }
			set { m_IgnoreParentGroups = value; }
		}
	}

	/// <summary>
	/// Marks a private field as serialised (shown in the inspector, copied by Instantiate).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>
	/// Hides a field from the inspector (it is still serialised when public).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// The base of the inspector drawing attributes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	/// <summary>
	/// A heading above fields in the inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	/// <summary>
	/// Shows a number field as a slider from min to max in the inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
