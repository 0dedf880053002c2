// Stand-in for the Unity engine's serializer as Instantiate uses it: copies public and [SerializeField] fields, remapping references into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Copies the serialized fields of a component onto its fresh copy.</summary>
		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				CopyDeclared(t, source, target, map, 0);
		}

		static void CopyDeclared(Type t, object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
				if (!IsSerialized(f.FieldType)) continue;
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
			}
		}

		/// <summary>The field types the Unity serializer keeps: values, strings, engine objects, arrays and lists of them, [Serializable] classes.</summary>
		static bool IsSerialized(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Arrays and lists whose items are themselves arrays or lists pass this test here and
			// get copied, though Unity does not serialize such nested collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerialized(t.GetGenericArguments()[0]);
			return IsSerializableClass(t);
		}

		static bool IsSerializableClass(Type t)
		{
			if (!t.IsClass || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || !t.IsDefined(typeof(SerializableAttribute), false)) return false;
			return t.Namespace == null || !t.Namespace.StartsWith("System");
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null [Serializable] class field stays null in the copy here, while Unity's
			// serializer has no null for such classes and gives the copy a new instance.
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (depth >= 7) return null;
			object result = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType) CopyDeclared(bt, value, result, map, depth + 1);
			return result;
		}
	}
}
