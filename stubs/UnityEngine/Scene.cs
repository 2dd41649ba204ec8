// Stand-in of the engine's player loop. The host (example/ and the tests) builds objects, loads the
// scene and runs frames through this class; the scripts never call it.
// Per frame: fixed steps (FixedUpdate, WaitForFixedUpdate, physics and collision messages), mouse
// messages, Start, Update, Invoke timers, coroutines, LateUpdate, image effects, then destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Scene
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static float s_FixedTime;
		static int s_Frame;

		class Invocation { public MonoBehaviour target; public string method; public float at; }

		/// <summary>True once Load has run: behaviours added from then on wake at once.</summary>
		public static bool loaded { get; private set; }
		public const float fixedDeltaTime = 0.02f;

		/// <summary>Empties the scene and the engine's clocks and input, for a new scene.</summary>
		public static void Reset()
		{
			s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
			loaded = false; s_FixedTime = 0; s_Frame = 0;
			Time.time = 0; Time.deltaTime = 0;
			Input.Reset();
			Physics.Reset();
			// The seed is reset to a fixed value for every scene, so random sequences repeat from
			// run to run, unlike Unity, which seeds randomly.
			Random.seed = 12345;
		}

		/// <summary>Keeps an object and its children out of the scene, as a prefab asset.</summary>
		public static void MakePrefab(GameObject go)
		{
			go.m_IsPrefab = true;
			foreach (Transform c in go.transform.m_Children) MakePrefab(c.gameObject);
		}

		/// <summary>Loads the scene: Awake and UnityScript's Main on every behaviour of every active object.</summary>
		public static void Load()
		{
			loaded = true;
			foreach (GameObject go in s_Objects.ToArray())
				if (IsLive(go)) WakePending(go);
		}

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Frame(float dt)
		{
			s_Frame++;
			float end = Time.time + dt;
			// The number of fixed steps per frame has no cap here, unlike Unity, where
			// Time.maximumDeltaTime limits the catch-up after a long frame.
			while (s_FixedTime + fixedDeltaTime <= end + 1e-6f)
			{
				s_FixedTime += fixedDeltaTime;
				Time.time = s_FixedTime; Time.deltaTime = fixedDeltaTime;
				FixedStep();
			}
			Time.time = end; Time.deltaTime = dt;

			foreach (MonoBehaviour b in LiveBehaviours())
				if (!b.m_Started && b.enabled) { b.m_Started = true; Call(b, "Start", null); }
			Mouse.Deliver();
			foreach (MonoBehaviour b in LiveBehaviours())
				if (b.enabled && !b.m_Destroyed) Call(b, "Update", null);
			foreach (Invocation inv in s_Invokes.ToArray())
				if (Time.time >= inv.at - 1e-4f)
				{
					s_Invokes.Remove(inv);
					if (!inv.target.m_Destroyed) Call(inv.target, inv.method, null);
				}
			// Coroutines are resumed even when their object has been deactivated, unlike Unity,
			// which stops them when the GameObject goes inactive.
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.done && co.waitingOn != (object)s_FixedMarker && IsDue(co)) Step(co);
			foreach (MonoBehaviour b in LiveBehaviours())
				if (b.enabled && !b.m_Destroyed) Call(b, "LateUpdate", null);
			Camera.RenderAll();
			Input.EndFrame();
			foreach (Object o in s_DestroyQueue.ToArray()) DestroyNow(o);
			s_DestroyQueue.Clear();
			s_Coroutines.RemoveAll(c => c.done);
		}

		static readonly object s_FixedMarker = new object();

		static void FixedStep()
		{
			foreach (MonoBehaviour b in LiveBehaviours())
				if (b.enabled && b.m_Started) Call(b, "FixedUpdate", null);
			// Coroutines that yielded WaitForFixedUpdate resume here, before Physics.Step, whereas
			// Unity resumes them after the physics simulation and collision messages.
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.done && co.waitingOn == s_FixedMarker) Step(co);
			Physics.Step(fixedDeltaTime);
		}

		static bool IsDue(Coroutine co)
		{
			if (co.waitingOn is Coroutine) return ((Coroutine)co.waitingOn).done;
			return co.lastFrame < s_Frame && Time.time >= co.resumeAt - 1e-4f;
		}

		internal static bool IsLive(GameObject go) { return !go.m_IsPrefab && !go.m_Destroyed && go.active; }

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
				if (IsLive(go))
					foreach (Component c in go.m_Components.ToArray())
						if (c is MonoBehaviour && !c.m_Destroyed && ((MonoBehaviour)c).m_Awoken) l.Add((MonoBehaviour)c);
			return l;
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			if (loaded && c is MonoBehaviour && IsLive(c.gameObject)) Wake((MonoBehaviour)c);
		}

		internal static void WakePending(GameObject go)
		{
			if (!loaded || !IsLive(go)) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !((MonoBehaviour)c).m_Awoken) Wake((MonoBehaviour)c);
		}

		static void Wake(MonoBehaviour b)
		{
			b.m_Awoken = true;
			// OnEnable is never called, unlike Unity, which calls it right after Awake on an
			// enabled behaviour.
			Call(b, "Awake", null);
			Call(b, "Main", null);
		}

		/// <summary>Calls a method of a behaviour by name, if it has one; an exception is logged and the game goes on.</summary>
		internal static bool Call(MonoBehaviour b, string method, object[] args)
		{
			MethodInfo m = Messages.FindMethod(b.GetType(), method, args == null ? 0 : args.Length);
			if (m == null) return false;
			if (args != null && args.Length > 1)
			{
				try { m.Invoke(b, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
			else Messages.Invoke(b, m, args);
			return true;
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!IsLive(go)) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		internal static GameObject Find(string name)
		{
			if (!name.StartsWith("/"))
			{
				if (name.Contains("/"))
				{
					foreach (GameObject go in s_Objects)
						if (IsLive(go) && go.transform.m_Parent == null)
						{
							Transform t = go.transform.Find(name);
							if (t != null && t.gameObject.active) return t.gameObject;
						}
					return null;
				}
				foreach (GameObject go in s_Objects)
					if (IsLive(go) && go.name == name) return go;
				return null;
			}
			string[] parts = name.Substring(1).Split('/');
			foreach (GameObject go in s_Objects)
			{
				if (!IsLive(go) || go.transform.m_Parent != null || go.name != parts[0]) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					Transform next = null;
					foreach (Transform c in t.m_Children)
						if (c.name == parts[i] && IsLive(c.gameObject)) { next = c; break; }
					t = next;
				}
				if (t != null) return t.gameObject;
			}
			return null;
		}

		/// <summary>Finds a Component type by its class name in any loaded assembly.</summary>
		public static Type FindType(string className)
		{
			Type found;
			if (s_Types.TryGetValue(className, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == className && typeof(Component).IsAssignableFrom(t)) found = t;
				if (found != null) break;
			}
			if (found == null) throw new ArgumentException("Can't add component because class '" + className + "' doesn't exist!");
			return s_Types[className] = found;
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			foreach (Object o in map.Values)
				if (o is Component) Remap((Component)o, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (loaded) WakeTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name + (parent == null ? "(Clone)" : ""));
			go.layer = source.layer; go.tag = source.tag;
			go.active = source.active;
			map[source] = go;
			Transform t = go.transform, st = source.transform;
			map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)c.ShallowCopy();
				n.m_GameObject = go;
				if (n is MonoBehaviour) { ((MonoBehaviour)n).m_Awoken = false; ((MonoBehaviour)n).m_Started = false; }
				n.CopiedFrom(c);
				go.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.m_Children.ToArray())
				CloneTree(child.gameObject, t, map);
			return go;
		}

		/// <summary>Points fields that referred into the original hierarchy at the copies.</summary>
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					Object o = v as Object;
					if (o != null && map.ContainsKey(o)) f.SetValue(c, map[o]);
				}
		}

		static void WakeTree(GameObject go)
		{
			WakePending(go);
			foreach (Transform c in go.transform.m_Children.ToArray()) WakeTree(c.gameObject);
		}

		internal static void DestroyLater(Object o)
		{
			if ((object)o != null && !s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o);
		}

		/// <summary>
		/// Neither OnDisable nor OnDestroy is called on the destroyed behaviours, unlike Unity,
		/// which calls both.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform c in go.transform.m_Children.ToArray()) DestroyNow(c.gameObject);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				StopCoroutines(go);
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
				go.m_Destroyed = true;
				s_Invokes.RemoveAll(i => i.target.gameObject == go);
				return;
			}
			Component comp = o as Component;
			// An asset such as a material copy is only marked destroyed.
			if (comp == null) { o.m_Destroyed = true; return; }
			comp.m_Destroyed = true;
			comp.gameObject.m_Components.Remove(comp);
			if (comp is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)comp);
				s_Invokes.RemoveAll(i => i.target == comp);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.owner = owner; co.routine = routine;
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.lastFrame = s_Frame;
			co.waitingOn = null; co.resumeAt = 0;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { co.done = true; return; }
			object y = co.routine.Current;
			// Any other yielded value, WaitForEndOfFrame included, resumes after Update on a later
			// frame, whereas Unity resumes WaitForEndOfFrame after rendering in the same frame.
			if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is WaitForFixedUpdate) co.waitingOn = s_FixedMarker;
			else if (y is Coroutine) co.waitingOn = y;
		}

		internal static void StopCoroutines(GameObject go)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.owner.gameObject == go) co.done = true;
		}

		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.owner == b) co.done = true;
		}

		internal static void Invoke(MonoBehaviour b, string method, float delay)
		{
			s_Invokes.Add(new Invocation { target = b, method = method, at = Time.time + delay });
		}

	}

	/// <summary>SendMessage and BroadcastMessage by reflection, private methods included.</summary>
	public static class Messages
	{
		/// <summary>The most derived method of that name, preferring the overload that takes as many
		/// parameters as are given.</summary>
		public static MethodInfo FindMethod(Type type, string name, int parameters = 1)
		{
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.GetParameters().Length > Math.Max(parameters, 1)) continue;
					if (m.GetParameters().Length == parameters) return m;
					if (found == null) found = m;
				}
			return found;
		}

		internal static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] call = ps.Length == 0 ? null : new object[] { Convert(args != null && args.Length > 0 ? args[0] : null, ps[0].ParameterType) };
			try
			{
				IEnumerator routine = m.Invoke(b, call) as IEnumerator;
				if (routine != null) Scene.StartCoroutine(b, routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
		}

		/// <summary>Converts a message's value to the parameter's type: numbers and text to numbers and
		/// enums, an object to one of its components.</summary>
		public static object Convert(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			if (value is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)value).GetComponent(type);
			if (type.IsEnum) return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, System.Convert.ToInt32(value));
			if (type == typeof(string)) return value.ToString();
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (!Deliver(go, name, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!", go);
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (!DeliverTree(go, name, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + name + " has no receiver!", go);
		}

		static bool DeliverTree(GameObject go, string name, object value, bool hasValue)
		{
			bool any = Deliver(go, name, value, hasValue);
			foreach (Transform c in go.transform.m_Children.ToArray())
				any |= DeliverTree(c.gameObject, name, value, hasValue);
			return any;
		}

		static bool Deliver(GameObject go, string name, object value, bool hasValue)
		{
			if (go.m_Destroyed || !go.active) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				MethodInfo m = FindMethod(b.GetType(), name, hasValue ? 1 : 0);
				if (m == null) continue;
				any = true;
				Invoke(b, m, hasValue ? new object[] { value } : null);
			}
			return any;
		}
	}
}
