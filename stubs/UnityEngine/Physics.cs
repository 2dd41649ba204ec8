// Stand-in of the engine's cameras and physics, plain: orthographic cameras, colliders as boxes in
// world space, raycasts and sphere overlaps against them, rigidbodies integrating their velocity,
// and collision messages to objects whose colliders overlap at a fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return Physics.ToWorld(transform, new Bounds(Vector3.zero, Vector3.one)); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return Physics.ToWorld(transform, new Bounds(center, size)); } }
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag = 0, angularDrag = 0.05f;
		public bool freezeRotation, isKinematic;
		Vector3 m_Force, m_Torque;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_Force += force; break;
				case ForceMode.Acceleration: m_Force += force * mass; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
		public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
		public void AddTorque(Vector3 torque) { m_Torque += torque; }

		internal void Integrate(float dt)
		{
			if (isKinematic) { m_Force = m_Torque = Vector3.zero; return; }
			// No gravity is ever added and angularVelocity never turns the transform, unlike
			// Unity, which applies Physics.gravity by default and rotates the body.
			velocity += m_Force / mass * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			if (!freezeRotation)
			{
				angularVelocity += m_Torque / mass * dt;
				angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			}
			m_Force = m_Torque = Vector3.zero;
			transform.position = transform.position + velocity * dt;
		}
	}

	public static class Physics
	{
		static HashSet<long> s_Touching = new HashSet<long>();
		static readonly Dictionary<Collider, int> s_Ids = new Dictionary<Collider, int>();

		internal static void Reset() { s_Touching.Clear(); s_Ids.Clear(); }

		/// <summary>
		/// A rotated box becomes the axis-aligned box around its eight transformed corners, so
		/// raycasts, sphere overlaps and contacts here test that larger box, where Unity tests the
		/// oriented collider shape.
		/// </summary>
		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			Matrix4x4 m = t.localToWorldMatrix;
			Vector3 lo = local.min, hi = local.max;
			Bounds b = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			return b;
		}

		static List<Collider> Colliders()
		{
			List<Collider> l = new List<Collider>();
			foreach (Object o in Scene.FindAll(typeof(Collider)))
				if (((Collider)o).enabled) l.Add((Collider)o);
			return l;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in Colliders())
			{
				float d;
				if (c.bounds.IntersectRay(ray, out d) && d <= distance && (!any || d < hitInfo.distance))
				{
					any = true;
					hitInfo.collider = c; hitInfo.distance = d; hitInfo.point = ray.GetPoint(d);
				}
			}
			return any;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance); }

		/// <summary>Colliders whose box comes within radius of the centre.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> l = new List<Collider>();
			foreach (Collider c in Colliders())
			{
				Bounds b = c.bounds;
				Vector3 closest = Vector3.Min(Vector3.Max(position, b.min), b.max);
				if ((closest - position).magnitude <= radius) l.Add(c);
			}
			return l.ToArray();
		}

		static int Id(Collider c)
		{
			int id;
			if (!s_Ids.TryGetValue(c, out id)) s_Ids[c] = id = s_Ids.Count;
			return id;
		}

		/// <summary>One fixed step: rigidbodies move, then each overlapping pair with a rigidbody gets
		/// OnCollisionEnter when it starts to touch and OnCollisionStay while it goes on touching.</summary>
		internal static void Step(float dt)
		{
			foreach (Object o in Scene.FindAll(typeof(Rigidbody))) ((Rigidbody)o).Integrate(dt);
			List<Collider> cs = Colliders();
			HashSet<long> now = new HashSet<long>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					if (a.gameObject == b.gameObject || (a.rigidbody == null && b.rigidbody == null)) continue;
					Bounds ba = a.bounds, bb = b.bounds;
					if (ba.max.x < bb.min.x || bb.max.x < ba.min.x || ba.max.y < bb.min.y || bb.max.y < ba.min.y || ba.max.z < bb.min.z || bb.max.z < ba.min.z) continue;
					long key = ((long)Math.Min(Id(a), Id(b)) << 32) | (uint)Math.Max(Id(a), Id(b));
					now.Add(key);
					string message = s_Touching.Contains(key) ? "OnCollisionStay" : "OnCollisionEnter";
					if (!a.m_Destroyed) a.gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
					if (!b.m_Destroyed) b.gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
				}
			// Overlapping pairs are never pushed apart and no OnCollisionExit is ever sent when
			// touching ends, unlike Unity.
			s_Touching = now;
		}
	}

	/// <summary>An orthographic camera looking along its forward axis, over its rect of the screen.</summary>
	public class Camera : Behaviour
	{
		public float depth;
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;

		/// <summary>
		/// With no enabled camera tagged MainCamera this falls back to the first enabled camera,
		/// whereas Unity returns null.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in allCameras)
				{
					if (c.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}
		static Camera s_Current;
		public static Camera current { get { return s_Current != null ? s_Current : main; } set { s_Current = value; } }

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (Object o in Scene.FindAll(typeof(Camera)))
					if (((Camera)o).enabled) l.Add((Camera)o);
				return l.ToArray();
			}
		}

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		float aspect { get { return pixelRect.width / pixelRect.height; } }

		/// <summary>
		/// This is always orthographic here, unlike Unity, whose cameras are perspective by
		/// default.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			Rect r = pixelRect;
			float vx = (p.x - r.x) / r.width - 0.5f, vy = (p.y - r.y) / r.height - 0.5f;
			Transform t = transform;
			Vector3 origin = t.position + t.right * (vx * 2 * orthographicSize * aspect) + t.up * (vy * 2 * orthographicSize);
			return new Ray(origin, t.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			Rect r = pixelRect;
			return new Vector3(r.x + (local.x / (2 * orthographicSize * aspect) + 0.5f) * r.width, r.y + (local.y / (2 * orthographicSize) + 0.5f) * r.height, local.z);
		}

		/// <summary>Each camera hands its image to the image effects on its object.</summary>
		internal static void RenderAll()
		{
			foreach (Camera cam in allCameras)
				foreach (Component c in cam.gameObject.m_Components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || !b.enabled || !b.m_Awoken) continue;
					// The source is a new blank texture of screen size, not the camera's rendered
					// image as in Unity.
					RenderTexture source = new RenderTexture(Screen.width, Screen.height, 24), destination = cam.targetTexture;
					Scene.Call(b, "OnRenderImage", new object[] { source, destination });
				}
		}
	}
}
