// Stand-in for the Unity engine (part 3: serialized fields, serializer defaults, Instantiate as a deep clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // [Serializable] and [NonSerialized] are what Unity's serializer reads

namespace UnityEngine
{
	internal static class Serializer
	{
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

		// Fields the serializer keeps: public or [SerializeField], instance, not readonly/const, not [NonSerialized].
		internal static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out list)) return list;
				list = new List<FieldInfo>();
				var stack = new List<Type>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) stack.Insert(0, t);
				foreach (Type t in stack)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (!IsSerializableType(f.FieldType)) continue;
						list.Add(f);
					}
				s_Fields[type] = list;
			}
			return list;
		}

		internal static bool IsPlainSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return false;
			if (t.IsAbstract || t.IsInterface || t.IsArray || t.IsGenericTypeDefinition) return false;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return false;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}
		internal static Type ElementType(Type t)
		{
			if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}
		static bool IsSerializableType(Type t)
		{
			Type el = ElementType(t);
			if (el != null) return ElementType(el) == null && IsSerializableType(el);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			return IsPlainSerializable(t);
		}

		internal static object NewInstance(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}
		internal static IList NewList(Type listType, int count)
		{
			if (listType.IsArray) return Array.CreateInstance(listType.GetElementType(), count);
			return (IList)Activator.CreateInstance(listType);
		}

		// ---------- defaults made on creation ----------
		internal static void ApplyDefaults(object target) { ApplyDefaults(target, 0, new HashSet<Type>()); }
		static void ApplyDefaults(object target, int depth, HashSet<Type> path)
		{
			if (depth > 7) return;
			Type type = target.GetType();
			if (!path.Add(type)) return;
			foreach (FieldInfo f in Fields(type))
			{
				Type ft = f.FieldType;
				object v = f.GetValue(target);
				if (v == null)
				{
					if (ft == typeof(string)) f.SetValue(target, "");
					else if (ElementType(ft) != null) f.SetValue(target, NewList(ft, 0));
					else if (IsPlainSerializable(ft) && !ft.IsValueType && !path.Contains(ft))
					{
						object inst = NewInstance(ft);
						f.SetValue(target, inst);
						ApplyDefaults(inst, depth + 1, path);
					}
				}
				else if (IsPlainSerializable(ft) && !ft.IsValueType && !path.Contains(ft)) ApplyDefaults(v, depth + 1, path);
			}
			path.Remove(type);
		}

		// ---------- Instantiate ----------
		internal static Object Instantiate(Object original)
		{
			if (Object.IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// In this stub, an original that is neither a GameObject nor a Component, such as a
			// ScriptableObject or a material, comes back as the same instance. Unity's Instantiate
			// instead returns a new copy of such an object.
			if (src == null) return original;   // assets are shared, not copied
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(src, null, map);
			clone.name = src.name + "(Clone)";
			Finish(clone);
			return map[original];
		}

		// Clones without running any lifecycle: the clone is an inert tree until Finish.
		internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject root = CloneNode(src, parent, map);
			foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
				if (pair.Key is Component sc)
				{
					var dc = (Component)pair.Value;
					CopyFields(sc, dc, map, 0);
					if (sc is Behaviour sb) ((Behaviour)dc).m_Enabled = sb.m_Enabled;
					ApplyDefaults(dc);
				}
			return root;
		}
		static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true) { tag = src.tag };
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			if (parent != null) { go.m_Transform.m_Parent = parent; parent.m_Children.Add(go.m_Transform); }
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.m_Transform.m_Children)
				if (!child.m_GameObject.m_Destroyed) CloneNode(child.m_GameObject, go.m_Transform, map);
			return go;
		}
		// Puts an inert tree into the scene and runs Awake/OnEnable for its active part.
		internal static void Finish(GameObject root) { Finish(new List<GameObject> { root }); }
		internal static void Finish(List<GameObject> roots)
		{
			var all = new List<GameObject>();
			var stack = new Stack<Transform>();
			for (int r = roots.Count - 1; r >= 0; r--) stack.Push(roots[r].m_Transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				all.Add(t.m_GameObject);
				for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
			}
			foreach (GameObject go in all) { go.m_IsAsset = false; Engine.Objects.Add(go); }
			foreach (GameObject root in roots) if (root.activeInHierarchy) Engine.Activate(root);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
		}
		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (ElementType(t) != null)
			{
				var srcList = (IList)v;
				IList list = NewList(t, srcList.Count);
				Type el = ElementType(t);
				for (int i = 0; i < srcList.Count; i++)
				{
					object item = CopyValue(srcList[i], el, map, depth + 1);
					if (t.IsArray) list[i] = item; else list.Add(item);
				}
				return list;
			}
			if (depth > 10 || !IsPlainSerializable(t)) return t.IsValueType ? v : null;
			object copy = NewInstance(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
