// Stand-in for the Unity engine (UnityEngine): UnityEngine.Object, the base of every engine object,
// with Unity's "fake null" (a destroyed object compares equal to null), Destroy and Instantiate.
using System;

namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideAndDontSave = 13
	}

	public class Object
	{
		static int s_NextInstanceID;

		internal int m_InstanceID = --s_NextInstanceID;
		internal bool m_Destroyed;
		string m_Name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		/// <summary>
		/// The value is only stored, so nothing here hides an object or keeps it from being saved
		/// the way Unity does with these flags.
		/// </summary>
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceID; }

		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return CompareBaseObjects(this, other as Object);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lhsNull = (object)lhs == null || lhs.m_Destroyed;
			bool rhsNull = (object)rhs == null || rhs.m_Destroyed;
			if (lhsNull && rhsNull)
				return true;
			if (lhsNull || rhsNull)
				return false;
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }

		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }

		public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

		public static void Destroy(Object obj)
		{
			if ((object)obj == null)
				return;
			Runtime.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null)
				return;
			Runtime.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).gameObject;
			if ((object)go != null)
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		// Member-wise copy for assets (Material, Texture2D, ...); subclasses deepen what they own.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = --s_NextInstanceID;
			copy.m_Destroyed = false;
			copy.m_Name = m_Name + "(Clone)";
			return copy;
		}
	}
}
