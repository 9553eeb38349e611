// Stand-in for the Unity engine (UnityEngine): Collider, BoxCollider and SphereCollider. Their world bounds
// follow the transform; Physics queries them. No rigidbodies and no collision messages.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		// Distance along the ray to where it enters this collider, or false when it misses (or starts inside).
		internal virtual bool Cast(Ray ray, out float distance)
		{
			return bounds.IntersectRay(ray, out distance) && distance >= 0f;
		}

		internal virtual bool Overlaps(Vector3 center, float radius)
		{
			return bounds.SqrDistance(center) <= radius * radius;
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			Collider c = (Collider)source;
			enabled = c.enabled;
			isTrigger = c.isTrigger;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>
		/// The cast and overlap tests in Collider use these world axis-aligned bounds. A rotated
		/// box is therefore hit and overlapped over a larger region here than Unity's oriented
		/// BoxCollider.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			Transform t = transform;
			Vector3 half = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
				b.Encapsulate(t.TransformPoint(corner));
			}
			return b;
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			BoxCollider b = (BoxCollider)source;
			center = b.center;
			size = b.size;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal override Bounds WorldBounds()
		{
			float r = WorldRadius;
			return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f);
		}

		internal override bool Cast(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float r = WorldRadius;
			float b = Vector3.Dot(oc, ray.direction);
			float c = oc.sqrMagnitude - r * r;
			float disc = b * b - c;
			distance = 0f;
			if (c <= 0f || disc < 0f)
				return false;
			distance = -b - Mathf.Sqrt(disc);
			return distance >= 0f;
		}

		internal override bool Overlaps(Vector3 point, float r)
		{
			float sum = r + WorldRadius;
			return (point - WorldCenter).sqrMagnitude <= sum * sum;
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			SphereCollider s = (SphereCollider)source;
			center = s.center;
			radius = s.radius;
		}
	}
}
