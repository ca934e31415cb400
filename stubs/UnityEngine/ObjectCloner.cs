// Stand-in for Unity's Instantiate (Unity 4 API): deep-clones a GameObject hierarchy or an asset through its
// serialized fields; references inside the copy point into the copy, "(Clone)" is added to the name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class ObjectCloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject source = comp != null ? comp.gameObject : original as GameObject;
			if (source == null)
			{
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map, !IsEngineType(original.GetType()));
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> objects = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CreateShell(source, null, objects);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(objects))
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform))
				{
					CopyFields(from, pair.Value, objects, !IsEngineType(from.GetType()));
					((Component)pair.Value).OnCloned(from);
				}
			}
			if (position.HasValue)
				root.transform.position = position.Value;
			if (rotation.HasValue)
				root.transform.rotation = rotation.Value;
			if (root.activeInHierarchy && !EngineLoop.Building)
				root.ActivateHierarchy();
			return comp != null ? (Object)objects[comp] : root;
		}

		static GameObject CreateShell(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			Transform t = go.transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponent(copy);
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)copy).SetEnabledSilently(b.enabled);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
				CreateShell(child.gameObject, t, map);
			return go;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		internal static List<FieldInfo> SerializedFields(Type type, bool scriptRules)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					if (scriptRules && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
						continue;
					if (typeof(TrackedReference).IsAssignableFrom(f.FieldType))
						continue;
					if (scriptRules && !Serializable(f.FieldType))
						continue;
					list.Add(f);
				}
			}
			fieldCache[type] = list;
			return list;
		}

		static bool Serializable(Type t)
		{
			// Nested containers such as int[][] or List<int[]> pass this check, and their fields
			// get copied, while Unity's serializer leaves fields of such types out.
			if (t.IsArray)
				return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsSerializable && !t.IsInterface && !t.IsGenericType) || (t.IsValueType && t.Namespace == "UnityEngine") || t == typeof(AnimationCurve);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool scriptRules)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType(), scriptRules))
				f.SetValue(to, CloneValue(f.GetValue(from), map, scriptRules));
		}

		static object CloneValue(object value, Dictionary<object, object> map, bool scriptRules)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string)
				return value;
			if (t.IsArray)
			{
				Array src = (Array)value;
				Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
					arr.SetValue(CloneValue(src.GetValue(i), map, scriptRules), i);
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					list.Add(CloneValue(item, map, scriptRules));
				return list;
			}
			if (t.IsValueType)
				return value;
			if (!t.IsSerializable || typeof(TrackedReference).IsAssignableFrom(t))
				return scriptRules && !IsEngineType(t) ? null : value;
			object copy = Activator.CreateInstance(t, true);
			CopyFields(value, copy, map, true);
			return copy;
		}
	}

	public partial class Behaviour
	{
		internal void SetEnabledSilently(bool value)
		{
			m_Enabled = value;
		}
	}
}
