// Stand-in for the Unity engine (UnityEngine): a plain replacement so the game's scripts run here; not the engine.
// Physics: box colliders (axis-aligned), rigidbodies moved by their velocity, triggers, raycasts, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>A set of layers as bits; converts to and from int.</summary>
	public struct LayerMask
	{
		int m_Mask;
		static Dictionary<string, int> s_layers = BuiltinLayers();

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int value) { LayerMask mask = new LayerMask(); mask.m_Mask = value; return mask; }

		/// <summary>The built-in layers keep Unity's indices; each new name gets the next free index from 8.</summary>
		public static int NameToLayer(string layerName)
		{
			int layer;
			if (!s_layers.TryGetValue(layerName, out layer))
			{
				layer = 8;
				while (s_layers.ContainsValue(layer))
					layer++;
				s_layers[layerName] = layer;
			}
			return layer;
		}

		internal static void ResetNames() { s_layers = BuiltinLayers(); }

		static Dictionary<string, int> BuiltinLayers()
		{
			return new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
		}
	}

	/// <summary>Base of the colliders; a trigger reports OnTriggerEnter instead of blocking.</summary>
	public class Collider : Component
	{
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>Box at transform.position + center, size scaled by the lossy scale (rotation ignored).</summary>
		public override Bounds bounds { get { return new Bounds(transform.position + center, Vector3.Scale(size, transform.lossyScale)); } }
	}

	/// <summary>Moves its transform by velocity every fixed step.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collision { }

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static HashSet<(int, int)> s_overlaps = new HashSet<(int, int)>();

		/// <summary>
		/// The nearest box collider (triggers included) of an active scene object on a layer in layerMask that
		/// the ray enters within maxDistance; a box holding the ray's origin is not hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in EngineHost.ActiveObjects())
			{
				if (((1 << go.layer) & layerMask) == 0)
					continue;
				foreach (Component c in go.m_components)
				{
					BoxCollider box = c as BoxCollider;
					float distance;
					if ((object)box != null && Enter(box.bounds, ray, out distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
					{
						found = true;
						hitInfo.point = ray.GetPoint(distance);
						hitInfo.distance = distance;
						hitInfo.collider = box;
					}
				}
			}
			return found;
		}

		/// <summary>Slab test: the distance at which the ray enters the box.</summary>
		static bool Enter(Bounds box, Ray ray, out float distance)
		{
			Vector3 lo = box.min, hi = box.max;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < lo[i] || o > hi[i])
					{
						distance = 0;
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0;
		}

		/// <summary>
		/// One fixed step: rigidbodies move by velocity * fixedDeltaTime, then OnTriggerEnter(other) goes to every
		/// MonoBehaviour of both objects of each collider pair (one a trigger) whose bounds started to overlap.
		/// </summary>
		internal static void Step()
		{
			List<GameObject> objects = EngineHost.ActiveObjects();
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.m_components)
				{
					Rigidbody body = c as Rigidbody;
					if ((object)body != null)
						go.transform.position += body.velocity * Time.fixedDeltaTime;
					if (c is Collider)
						colliders.Add((Collider)c);
				}
			}

			Bounds[] bounds = colliders.ConvertAll(c => c.bounds).ToArray();
			HashSet<(int, int)> overlaps = new HashSet<(int, int)>();
			List<Collider> entered = new List<Collider>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if ((!a.isTrigger && !b.isTrigger) || a.m_gameObject == b.m_gameObject || !bounds[i].Intersects(bounds[j]))
						continue;
					(int, int) key = (Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
					overlaps.Add(key);
					if (!s_overlaps.Contains(key))
						entered.AddRange(new[] { a, b });
				}
			}
			s_overlaps = overlaps;

			for (int i = 0; i < entered.Count; i += 2)
			{
				SendTrigger(entered[i], entered[i + 1]);
				SendTrigger(entered[i + 1], entered[i]);
			}
		}

		static void SendTrigger(Collider self, Collider other)
		{
			foreach (Component c in self.m_gameObject.m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed)
					EngineHost.Send(c, "OnTriggerEnter", other);
		}
	}
}
