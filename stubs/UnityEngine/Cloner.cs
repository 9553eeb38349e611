// Stand-in for the Unity engine (UnityEngine): what Object.Instantiate does natively. A GameObject is cloned
// with its children and components; each component's serializable fields (public or [SerializeField], by
// Unity's rules) are copied, and references into the cloned hierarchy point at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		/// <summary>
		/// Nested custom serializable objects are copied only to 7 levels here, and deeper ones are
		/// set to null; Unity's serializer stops at 10 levels.
		/// </summary>
		const int kMaxDepth = 7;

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null)
				throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component)
				source = ((Component)original).m_GameObject;
			if ((object)source == null)
				return original.CloneAsset();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(source, null, map, pairs);
			clone.name = source.name + "(Clone)";

			Func<object, object> remap = delegate(object o)
			{
				Object mapped;
				if (o is Object && map.TryGetValue((Object)o, out mapped))
					return mapped;
				return o;
			};
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				p.Value.CopyFrom(p.Key, remap);
				if (p.Key.GetType().Assembly != typeof(Object).Assembly)
					CopyFields(p.Key, p.Value, remap, 0);
			}

			Transform t = clone.m_Transform;
			if (place)
			{
				t.position = position;
				t.rotation = rotation;
			}
			else
			{
				t.position = source.m_Transform.position;
				t.rotation = source.m_Transform.rotation;
			}

			if (!clone.m_IsAsset)
			{
				foreach (KeyValuePair<Component, Component> p in pairs)
				{
					MonoBehaviour mb = p.Value as MonoBehaviour;
					if ((object)mb != null)
						Runtime.QueueAwake(mb);
				}
			}
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_Active = source.m_Active;
			map[source] = go;
			map[source.m_Transform] = go.m_Transform;
			pairs.Add(new KeyValuePair<Component, Component>(source.m_Transform, go.m_Transform));
			if ((object)parent != null)
			{
				go.m_Transform.m_Parent = parent;
				parent.m_Children.Add(go.m_Transform);
			}
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component copy = Runtime.CreateComponent(c.GetType());
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
				MonoBehaviour mb = copy as MonoBehaviour;
				if ((object)mb != null && !go.m_IsAsset)
					Runtime.s_Behaviours.Add(mb);
			}
			foreach (Transform child in source.m_Transform.m_Children)
				CloneTree(child.m_GameObject, go.m_Transform, map, pairs);
			return go;
		}

		// Copies the fields Unity serializes, declared by the game's own classes (not the engine's).
		static void CopyFields(object source, object target, Func<object, object> remap, int depth)
		{
			for (Type t = source.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsNotSerialized)
						continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (!IsSerializable(f.FieldType, true))
						continue;
					f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, remap, depth));
				}
			}
		}

		static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
				return true;
			return IsCustomSerializable(t);
		}

		static bool IsCustomSerializable(Type t)
		{
			if (!t.IsSerializable || t.IsAbstract || t.IsInterface || t.IsGenericType || t.IsPointer)
				return false;
			if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly)
				return false;
			string ns = t.Namespace;
			return ns == null || !ns.StartsWith("System", StringComparison.Ordinal);
		}

		static object CopyValue(object value, Type type, Func<object, object> remap, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
				return value == null ? null : remap(value);
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				Array src = value as Array;
				Array dst = Array.CreateInstance(element, src == null ? 0 : src.Length);
				for (int i = 0; src != null && i < src.Length; i++)
					dst.SetValue(CopyValue(src.GetValue(i), element, remap, depth), i);
				return dst;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				IList dst = (IList)Activator.CreateInstance(type);
				IList src = value as IList;
				if (src != null)
				{
					foreach (object item in src)
						dst.Add(CopyValue(item, element, remap, depth));
				}
				return dst;
			}
			if (!type.IsValueType && IsCustomSerializable(type))
			{
				if (depth >= kMaxDepth)
					return null;
				object copy = NewInstance(type);
				if (value != null)
					CopyFields(value, copy, remap, depth + 1);
				return copy;
			}
			return value;
		}

		static object NewInstance(Type type)
		{
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
