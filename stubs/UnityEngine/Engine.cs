// Stand-in for the Unity engine (UnityEngine): a plain replacement so the game's scripts run here; not the engine.
// The engine's part: scene list, messages, activation, Destroy, Instantiate, the frame loop, Invoke, coroutines,
// level loading, and the host API (EngineHost) that example/ and tests/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// The host's handle on the engine (for example/ and tests/ only): runs frames, registers assets and scene
	/// builders, sets input, and resets everything.
	/// </summary>
	public static class EngineHost
	{
		const double TimeEpsilon = 1e-5;

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<Coroutine> s_routines = new List<Coroutine>();
		static Touch[] s_nextTouches = new Touch[0];
		static KeyCode[] s_nextKeys = new KeyCode[0];
		static string s_pendingLevel;
		static bool s_inFrame;
		static int s_frame;
		static double s_time;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
		}

		#region Host API
		/// <summary>
		/// Runs one frame: input, Start, FixedUpdate, physics and triggers, Update, due Invokes, coroutines, then the
		/// pending Destroys and LoadLevel; the input is cleared at the end.
		/// </summary>
		public static void Frame(float deltaTime = 0.02f)
		{
			s_inFrame = true;
			s_frame++;
			s_time += deltaTime;
			Time.deltaTime = deltaTime;
			Input.s_touches = s_nextTouches;
			Input.s_keys = s_nextKeys;
			s_nextTouches = new Touch[0];
			s_nextKeys = new KeyCode[0];

			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in ActiveObjects())
				foreach (Component c in go.m_components)
					if (c is MonoBehaviour)
						behaviours.Add((MonoBehaviour)c);

			foreach (MonoBehaviour b in behaviours)
			{
				if (Live(b) && b.m_awoken && !b.m_started)
				{
					b.m_started = true;
					Send(b, "Start");
				}
			}
			Time.deltaTime = Time.fixedDeltaTime;
			foreach (MonoBehaviour b in behaviours)
				if (Live(b) && b.m_started)
					Send(b, "FixedUpdate");
			Physics.Step();
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour b in behaviours)
				if (Live(b) && b.m_started)
					Send(b, "Update");
			RunInvokes();
			RunCoroutines();

			s_inFrame = false;
			FlushDestroys();
			if (s_pendingLevel != null)
			{
				string level = s_pendingLevel;
				s_pendingLevel = null;
				LoadLevel(level);
			}
			Input.s_touches = new Touch[0];
			Input.s_keys = new KeyCode[0];
		}

		/// <summary>
		/// Registers the asset that Resources.Load(path) returns. A GameObject registered here becomes an asset: it
		/// leaves the scene with its children and never gets messages again; Register flags it active (without
		/// Awake) so that Instantiate copies are active and awoken. Build it inactive (SetActive(false) first) so
		/// nothing is awoken while adding components.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			s_assets[path] = asset;
			GameObject go = asset as GameObject;
			if ((object)go != null)
			{
				Transform t = go.transform;
				if ((object)t.m_parent != null)
				{
					t.m_parent.m_children.Remove(t);
					t.m_parent = null;
				}
				go.m_asset = true;
				go.m_activeSelf = true;
			}
		}

		/// <summary>Registers the builder that Application.LoadLevel(sceneName) runs.</summary>
		public static void Register(string sceneName, Action builder) { s_scenes[sceneName] = builder; }

		/// <summary>Sets the touches and keys down of the next frame (they last that one frame).</summary>
		public static void SetInput(Touch[] touches, params KeyCode[] keysDown)
		{
			s_nextTouches = touches ?? new Touch[0];
			s_nextKeys = keysDown ?? new KeyCode[0];
		}

		/// <summary>
		/// As if the program quit and restarted: destroys every scene object (OnDestroy is sent), saves and drops
		/// the PlayerPrefs (they reload from the file), clears registrations, input, invokes, coroutines, time and
		/// the added layer names.
		/// </summary>
		public static void Reset()
		{
			s_inFrame = false;
			s_pendingLevel = null;
			s_pendingDestroy.Clear();
			foreach (GameObject go in s_objects.ToArray())
				if ((object)go.transform.m_parent == null && InScene(go))
					DestroyNow(go);
			s_objects.Clear();
			PlayerPrefs.Save();
			PlayerPrefs.Unload();
			s_assets.Clear();
			s_scenes.Clear();
			s_invokes.Clear();
			s_routines.Clear();
			s_nextTouches = Input.s_touches = new Touch[0];
			s_nextKeys = Input.s_keys = new KeyCode[0];
			s_frame = 0;
			s_time = 0;
			Time.deltaTime = 0;
			LayerMask.ResetNames();
			Application.loadedLevelName = "";
		}
		#endregion

		#region Scene
		internal static bool InScene(GameObject go) { return !go.m_destroyed && !go.transform.root.m_gameObject.m_asset; }

		/// <summary>Scene objects active in hierarchy (a new list).</summary>
		internal static List<GameObject> ActiveObjects() { return s_objects.FindAll(go => go.activeInHierarchy && InScene(go)); }

		static bool Live(Component c)
		{
			return !c.m_destroyed && c.m_gameObject.activeInHierarchy && InScene(c.m_gameObject) && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}

		internal static Object LoadAsset(string path)
		{
			Object asset;
			if (!s_assets.TryGetValue(path, out asset))
			{
				asset = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				Register(path, asset);
			}
			return asset;
		}

		internal static void LoadLevel(string name)
		{
			if (s_inFrame)
			{
				s_pendingLevel = name;
				return;
			}
			foreach (GameObject go in s_objects.ToArray())
				if ((object)go.transform.m_parent == null && InScene(go) && !go.m_keepOnLoad)
					DestroyNow(go);
			Application.loadedLevelName = name;
			Action builder;
			if (s_scenes.TryGetValue(name, out builder))
				builder();
		}
		#endregion

		#region Messages and activation
		/// <summary>Calls the named instance method if the type has one; an exception is logged, as the engine does.</summary>
		internal static void Send(Component target, string name, params object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null)
				return;
			try
			{
				IEnumerator routine = method.Invoke(target, args) as IEnumerator;
				if (routine != null && target is MonoBehaviour)
					((MonoBehaviour)target).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo found;
			if (s_methods.TryGetValue((type, name), out found))
				return found;
			for (Type t = type; found == null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == (name == "OnTriggerEnter" ? 1 : 0))
						found = m;
			s_methods[(type, name)] = found;
			return found;
		}

		/// <summary>Sends Awake (once) then OnEnable to a component that is active in the scene.</summary>
		internal static void Activate(Component c)
		{
			if (c.m_destroyed || !c.m_gameObject.activeInHierarchy || !InScene(c.m_gameObject))
				return;
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				Send(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.enabled && !b.m_enableSent && !b.m_destroyed)
			{
				b.m_enableSent = true;
				Send(b, "OnEnable");
			}
		}

		/// <summary>Activates every component of go and of its active children, in hierarchy order.</summary>
		internal static void ActivateTree(GameObject go)
		{
			if (!go.activeInHierarchy || !InScene(go))
				return;
			foreach (Component c in go.m_components.ToArray())
				Activate(c);
			foreach (Transform child in go.transform)
				if (child.m_gameObject.m_activeSelf)
					ActivateTree(child.m_gameObject);
		}

		internal static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.m_components)
				if (c is Behaviour)
					((Behaviour)c).m_enableSent = false;
			foreach (Transform child in go.transform)
				DeactivateTree(child.m_gameObject);
		}
		#endregion

		#region Destroy
		internal static void Destroy(Object obj)
		{
			if (s_inFrame)
				s_pendingDestroy.Add(obj);
			else
				DestroyNow(obj);
		}

		static void FlushDestroys()
		{
			while (s_pendingDestroy.Count > 0)
			{
				Object obj = s_pendingDestroy[0];
				s_pendingDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if ((object)go != null)
			{
				SendOnDestroy(go);
				Transform t = go.transform;
				if ((object)t.m_parent != null)
					t.m_parent.m_children.Remove(t);
				Kill(go);
				s_objects.RemoveAll(o => o.m_destroyed);
			}
			else if ((object)component != null && !(component is Transform))
			{
				if (component.m_awoken)
					Send(component, "OnDestroy");
				component.m_destroyed = true;
				component.m_gameObject.m_components.Remove(component);
			}
			else
				obj.m_destroyed = true;
		}

		static void SendOnDestroy(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c.m_awoken && !c.m_destroyed)
					Send(c, "OnDestroy");
			foreach (Transform child in go.transform)
				SendOnDestroy(child.m_gameObject);
		}

		static void Kill(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component c in go.m_components)
				c.m_destroyed = true;
			foreach (Transform child in go.transform.m_children)
				Kill(child.m_gameObject);
		}
		#endregion

		#region Instantiate
		/// <summary>
		/// Copies original's whole hierarchy into the scene as a root named "X(Clone)", with the serialized fields
		/// of every component (references inside the copy point at the copies), then activates it.
		/// </summary>
		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = placed ? position : source.transform.position;
			copy.transform.localRotation = placed ? rotation : source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			ActivateTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.tag = source.tag;
			go.m_activeSelf = source.m_activeSelf;
			map[source] = go;
			Transform t = go.transform, st = source.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.m_components)
				if (!(c is Transform))
					map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in st.m_children)
			{
				Transform ct = CloneTree(child.m_gameObject, map).transform;
				ct.m_parent = t;
				t.m_children.Add(ct);
			}
			return go;
		}

		/// <summary>Copies the public and [SerializeField] instance fields, up the class chain.</summary>
		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
						f.SetValue(target, MapValue(f.GetValue(source), map));
		}

		static object MapValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			Object obj = value as Object;
			if ((object)obj != null)
			{
				Object copy;
				return map.TryGetValue(obj, out copy) ? copy : obj;
			}
			Type type = value.GetType();
			Array array = value as Array;
			if (array != null)
			{
				Array result = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					result.SetValue(MapValue(array.GetValue(i), map), i);
				return result;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList result = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					result.Add(MapValue(item, map));
				return result;
			}
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object result = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, result, map);
				return result;
			}
			return value;
		}
		#endregion

		#region Invoke and coroutines
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			s_invokes.Add(new Invocation { owner = owner, method = method, due = s_time + delay });
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_invokes.ToArray())
			{
				if (s_time + TimeEpsilon < i.due || !s_invokes.Remove(i))
					continue;
				if (!i.owner.m_destroyed)
					Send(i.owner, i.method);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
			s_routines.Add(co);
			Step(co);
			return co;
		}

		/// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
		static void Step(Coroutine co)
		{
			try
			{
				if (!co.m_routine.MoveNext())
				{
					co.m_done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				co.m_done = true;
				return;
			}
			object yielded = co.m_routine.Current;
			co.m_resumeFrame = s_frame + 1;
			co.m_resumeTime = 0;
			if (yielded is WaitForSeconds)
				co.m_resumeTime = s_time + ((WaitForSeconds)yielded).m_seconds;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_routines.ToArray())
			{
				if (co.m_owner.m_destroyed)
					co.m_done = true;
				if (co.m_done || s_frame < co.m_resumeFrame || s_time + TimeEpsilon < co.m_resumeTime)
					continue;
				Step(co);
			}
			s_routines.RemoveAll(co => co.m_done);
		}
		#endregion
	}
}
