// Stand-in for UnityEngine.Object (engine not rebuilt): null semantics of destroyed objects, Instantiate (tree clone with remapped references), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool destroyed;
		internal bool destroying;

		public string name
		{
			get { return this is Component c ? c.gameObject.m_Name : m_Name; }
			set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Destroy waits for the end of the current frame; with no frame running it is carried out at once.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (Engine.inFrame)
			{
				if (!Engine.pendingDestroy.Contains(obj)) Engine.pendingDestroy.Add(obj);
			}
			else Engine.DestroyNow(obj);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			clone.m_Name = source.m_Name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Engine.Adopt(clone);
			return map[original];
		}

		// A plain asset (mesh, text, clip): a new instance of the same type with its fields copied.
		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			// Only public or [SerializeField] fields are copied, so a Mesh's private arrays are
			// not, and the clone of a mesh comes out empty; Unity's Instantiate copies the asset's
			// data.
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.m_Name = original.m_Name + "(Clone)";
			return copy;
		}

		// Builds the clone's objects as assets (no messages) and records original -> clone for every object.
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.m_Name, true);
			clone.activeSelf = source.activeSelf;
			map[source] = clone;
			Transform st = source.transform, ct = clone.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			map[st] = ct;
			if (parent != null)
			{
				ct.parentField = parent;
				parent.children.Add(ct);
			}
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children)
				CloneTree(child.gameObject, ct, map);
			return clone;
		}

		// Copies the serialized fields (public or [SerializeField], base types too) of from into to.
		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in SerializedFields(t))
					f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] SerializedFields(Type t)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(t, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (!IsSerializable(f.FieldType)) continue;
				list.Add(f);
			}
			result = list.ToArray();
			fieldCache[t] = result;
			return result;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
			return IsElement(t);
		}

		static bool IsElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return IsPlain(t);
		}

		// A [Serializable] class or struct of the game's own (not a delegate, not a system collection).
		static bool IsPlain(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !t.IsGenericType && !t.IsPrimitive && !t.IsEnum && !t.IsInterface && !t.IsAbstract
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			// A null stays null here; Unity's serializer gives a null field of a [Serializable]
			// class a new default instance in the clone.
			if (value == null) return null;
			if (value is Object o)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : value;
			}
			if (type.IsArray)
			{
				Array src = (Array)value;
				Type et = type.GetElementType();
				Array dst = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), et, map, depth), i);
				return dst;
			}
			if (value is IList list && type.IsGenericType)
			{
				Type et = type.GetGenericArguments()[0];
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in list) dst.Add(CopyValue(item, et, map, depth));
				return dst;
			}
			// The copy takes the value's runtime type here; Unity's serializer uses the field's
			// declared type, so a derived instance comes back as the base class.
			Type vt = value.GetType();
			if (!IsPlain(vt) || vt.Namespace == "UnityEngine") return value;
			if (depth >= 7) return null;
			object copy = vt.IsValueType || vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
			for (Type t = vt; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in SerializedFields(t))
					f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
			return copy;
		}
	}
}
