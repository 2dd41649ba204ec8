// Stand-in of the engine's object model: Object (with the engine's null for destroyed objects),
// GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject and the editor attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_Destroyed, bn = (object)b == null || b.m_Destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		/// <summary>Every live object of type t in the loaded scene, in an array whose element type is t.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Scene.FindAll(type);
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = Scene.FindAll(type);
			return found.Count > 0 ? found[0] : null;
		}

		public static Object Instantiate(Object original) { return Scene.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Scene.Instantiate(original, position, rotation); }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object o) { Scene.DestroyLater(o); }
		/// <summary>
		/// The delay is ignored in this stub, so the object goes at the end of the frame; Unity
		/// waits the given seconds first.
		/// </summary>
		public static void Destroy(Object o, float delay) { Scene.DestroyLater(o); }
		public static void DestroyObject(Object o) { Scene.DestroyLater(o); }
		public static void DestroyImmediate(Object o) { Scene.DestroyNow(o); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		bool m_Active = true;
		internal bool m_IsPrefab;
		public int layer;
		/// <summary>
		/// Any string can be assigned here. Unity throws when a tag is not defined in the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			Scene.Register(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>Only this object's own flag, as the engine had it. Turning it off stops the
		/// coroutines of its behaviours; turning it on wakes behaviours that never woke.</summary>
		public bool active
		{
			get { return m_Active; }
			set
			{
				if (m_Active == value) return;
				m_Active = value;
				if (!value) Scene.StopCoroutines(this);
				else Scene.WakePending(this);
			}
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Scene.ComponentAdded(c);
			return c;
		}
		public Component AddComponent(string className) { return AddComponent(Scene.FindType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public Component GetComponent(string className)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c.GetType().Name == className) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c);
			return ToTypedArray(l, type);
		}
		internal static Component[] ToTypedArray(List<Component> l, Type type)
		{
			Component[] a = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), l.Count);
			l.CopyTo(a);
			return a;
		}

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public GUIText guiText { get { return (GUIText)GetComponent(typeof(GUIText)); } }
		public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }
		public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { Messages.Broadcast(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Messages.Broadcast(this, methodName, value, true, options); }

		/// <summary>"/a/b" by absolute path, "a" by name; active objects only.</summary>
		public static GameObject Find(string name) { return Scene.Find(name); }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } }

		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public GUIText guiText { get { return m_GameObject.guiText; } }
		public ParticleEmitter particleEmitter { get { return m_GameObject.particleEmitter; } }

		/// <summary>Lets a copied component fix what it must not share with its original.</summary>
		internal virtual void CopiedFrom(Component original) { }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public Component GetComponent(string className) { return m_GameObject.GetComponent(className); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }

		/// <summary>The first of this object and its active descendants, depth first.</summary>
		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type);
			return all.Length > 0 ? all[0] : null;
		}
		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> l = new List<Component>();
			Collect(transform, type, l, true);
			return GameObject.ToTypedArray(l, type);
		}
		static void Collect(Transform t, Type type, List<Component> l, bool root)
		{
			if (!root && !t.gameObject.active) return;
			foreach (Component c in t.gameObject.m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c);
			foreach (Transform child in t.m_Children.ToArray())
				Collect(child, type, l, false);
		}

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { m_GameObject.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub, so turning it on or off calls no OnEnable or OnDisable,
		/// unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine = m.Invoke(this, args) as IEnumerator;
			if (routine == null) return null;
			return Scene.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time) { Scene.Invoke(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int lastFrame;
		internal object waitingOn;
		internal float resumeAt;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		public readonly string menuItem;
		public ContextMenu(string name) { menuItem = name; }
	}
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
