// Stand-in for the Unity engine (UnityEngine): GameObject, with its components, tag, layer, the 3.5-style
// active flag (children of an inactive parent are inactive too) and the Find functions over the live scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_Active = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		string m_Tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_IsAsset = Runtime.s_PrefabBuildDepth > 0;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!m_IsAsset)
				Runtime.s_Objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Camera camera { get { return GetComponent<Camera>(); } }

		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is accepted here, whereas Unity throws when the tag is not defined in the
			// tag manager.
			set { m_Tag = value; }
		}

		/// <summary>
		/// The value is stored as given, while Unity only accepts layers 0 to 31 and reports an
		/// error for anything else.
		/// </summary>
		public int layer { get; set; }

		// Unity 3.5: the object's own flag. Its behaviours run only while it and all its parents are active.
		public bool active
		{
			get { return m_Active; }
			set { Runtime.SetActive(this, value, false); }
		}

		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_Active)
						return false;
				}
				return true;
			}
		}

		public void SetActiveRecursively(bool state)
		{
			Runtime.SetActive(this, state, true);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = Runtime.CreateComponent(componentType);
			if ((object)c == null)
				return null;
			c.m_GameObject = this;
			m_Components.Add(c);
			Runtime.OnComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (c.GetType().Name == type)
					return c;
			}
			return null;
		}

		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			string[] path = name.Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject go in Runtime.s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				if (MatchesPath(go, path, rooted))
					return go;
			}
			return null;
		}

		static bool MatchesPath(GameObject go, string[] path, bool rooted)
		{
			Transform t = go.m_Transform;
			int i = path.Length - 1;
			for (; i >= 0 && !(rooted && i == 0); i--)
			{
				if ((object)t == null || t.m_GameObject.name != path[i])
					return false;
				t = t.m_Parent;
				if (i > (rooted ? 1 : 0) && (object)t == null)
					return false;
			}
			return !rooted || (object)t == null;
		}

		/// <summary>
		/// An undefined tag simply matches nothing here and gives null, whereas Unity throws for a
		/// tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Runtime.s_Objects)
			{
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Runtime.s_Objects)
			{
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
					found.Add(go);
			}
			return found.ToArray();
		}
	}
}
