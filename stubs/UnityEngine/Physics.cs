// Stand-in for the Unity engine (UnityEngine): Physics queries over the colliders of active objects
// (sphere colliders as spheres, the others by their world bounds), and RaycastHit.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's RaycastHit, distance stays internal and there is no normal, transform or
	/// rigidbody; only collider and point are public.
	/// </summary>
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }

		public Vector3 point { get; set; }
	}

	public sealed class Physics
	{
		const int kIgnoreRaycastLayer = 2;

		static IEnumerable<Collider> LiveColliders()
		{
			foreach (GameObject go in Runtime.s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
				{
					Collider col = c as Collider;
					if ((object)col != null && !col.m_Destroyed && col.enabled)
						yield return col;
				}
			}
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if (c.Overlaps(position, radius))
					found.Add(c);
			}
			return found.ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (RaycastHit h in Cast(new Ray(origin, direction)))
			{
				if (!hit || h.m_Distance < hitInfo.m_Distance)
					hitInfo = h;
				hit = true;
			}
			return hit;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Cast(ray).ToArray();
		}

		static List<RaycastHit> Cast(Ray ray)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders())
			{
				float distance;
				if (c.m_GameObject.layer == kIgnoreRaycastLayer || !c.Cast(ray, out distance))
					continue;
				hits.Add(new RaycastHit { m_Collider = c, m_Distance = distance, point = ray.GetPoint(distance) });
			}
			return hits;
		}
	}
}
