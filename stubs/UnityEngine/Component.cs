// Stand-in for the Unity engine (UnityEngine): Component, the base of everything attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.transform; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public bool active
		{
			get { return m_GameObject.active; }
			set { m_GameObject.active = value; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		internal override string GetName() { return (object)m_GameObject == null ? base.GetName() : m_GameObject.name; }

		internal override void SetName(string value)
		{
			if ((object)m_GameObject == null)
				base.SetName(value);
			else
				m_GameObject.name = value;
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		// Copies the state Unity would serialize from a component of the same built-in type (Instantiate).
		internal virtual void CopyFrom(Component source, Func<object, object> remap)
		{
		}
	}
}
