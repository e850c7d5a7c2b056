// Stands in for the Unity engine: the field copy that Instantiate does (serialized fields copied, references to the copied hierarchy remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			var b = src as Behaviour;
			if (b != null) ((Behaviour)dst).enabledRaw = b.enabledRaw;
			for (var t = src.GetType(); t != null && Array.IndexOf(coreTypes, t) < 0; t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engineType && !IsSerialized(f)) continue;
					object v = f.GetValue(src);
					object cv;
					if (CloneValue(v, f.FieldType, map, 0, engineType, out cv)) f.SetValue(dst, cv);
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		// false: the value is not one that Unity would serialize; the copy keeps what its constructor made.
		static bool CloneValue(object v, Type declared, Dictionary<Object, Object> map, int depth, bool copyAll, out object result)
		{
			result = v;
			if (v == null) return true;
			var o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped)) result = mapped;
				return true;
			}
			var type = v.GetType();
			if (type.IsPrimitive || type.IsEnum || v is string || v is decimal) return true;
			bool serializable = type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System");
			if (type.IsValueType && !serializable) return true;
			if (depth > 7) return copyAll || type.IsValueType;
			var arr = v as Array;
			if (arr != null && arr.Rank == 1)
			{
				var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					object e;
					CloneValue(arr.GetValue(i), type.GetElementType(), map, depth + 1, true, out e);
					copy.SetValue(e, i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				var et = type.GetGenericArguments()[0];
				foreach (var item in (IList)v)
				{
					object e;
					CloneValue(item, et, map, depth + 1, true, out e);
					list.Add(e);
				}
				result = list;
				return true;
			}
			// A serializable class is made anew, a serializable struct starts as a copy of its value; their serialized fields are copied and remapped.
			if ((type.IsValueType || (type.IsClass && !typeof(Delegate).IsAssignableFrom(type))) && serializable)
			{
				object copy = type.IsValueType ? System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(v) : null;
				try { if (copy == null) copy = Activator.CreateInstance(type, true); }
				catch { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!IsSerialized(f)) continue;
						object cv;
						if (CloneValue(f.GetValue(v), f.FieldType, map, depth + 1, false, out cv)) f.SetValue(copy, cv);
					}
				}
				result = copy;
				return true;
			}
			return copyAll;
		}
	}
}
