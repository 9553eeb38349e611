// Stand-in for the Unity engine (UnityEngine): Transform, the position/rotation/scale hierarchy. World values
// are composed through the parent chain; setting the parent keeps the world position, as Unity's setter does.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return TransformPoint(Vector3.zero); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get
			{
				Quaternion r = m_LocalRotation;
				for (Transform t = m_Parent; (object)t != null; t = t.m_Parent)
					r = t.m_LocalRotation * r;
				return r;
			}
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		/// <summary>
		/// This is internal here, while Unity exposes lossyScale as a public read-only property.
		/// </summary>
		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform t = m_Parent; (object)t != null; t = t.m_Parent)
					s = Vector3.Scale(t.m_LocalScale, s);
				return s;
			}
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if ((object)value == (object)m_Parent)
					return;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				List<KeyValuePair<GameObject, bool>> states = Runtime.CaptureActive(m_GameObject);
				if ((object)m_Parent != null)
					m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if ((object)value != null)
					value.m_Children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
				if ((object)value != null)
				{
					Vector3 ps = value.lossyScale;
					m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
				}
				else
					m_LocalScale = worldScale;
				Runtime.ApplyActiveChanges(states);
			}
		}

		/// <summary>
		/// This is internal here, while Unity's root is public.
		/// </summary>
		internal Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		/// <summary>
		/// An index outside 0 to childCount-1 throws the List's ArgumentOutOfRangeException here,
		/// while Unity throws a UnityException.
		/// </summary>
		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		// A direct child by name, or a path "a/b" down the hierarchy.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.m_GameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
					return null;
				t = next;
			}
			return t;
		}

		/// <summary>
		/// TransformPoint and InverseTransformPoint are internal here, while both are public in
		/// Unity.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = position;
			for (Transform t = this; (object)t != null; t = t.m_Parent)
				p = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p) + t.m_LocalPosition;
			return p;
		}

		internal Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		public void Rotate(Vector3 axis, float angle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		/// <summary>
		/// Only this overload exists here; Unity also has Translate(Vector3), which moves in
		/// Space.Self, along with float and relative-to-Transform forms.
		/// </summary>
		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position = position + translation;
			else
				position = position + rotation * translation;
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			Transform t = (Transform)source;
			m_LocalPosition = t.m_LocalPosition;
			m_LocalRotation = t.m_LocalRotation;
			m_LocalScale = t.m_LocalScale;
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}
