// Stand-in for the engine's Instantiate (not the engine): a deep copy of a game object with its
// children, components and serialized fields; references inside the copy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly HashSet<string> EngineInternals = new HashSet<string> { "destroyed", "objectName", "owner", "awoken", "started" };

		internal static GameObject Clone(GameObject source)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			Engine.building++;
			GameObject copy;
			try
			{
				copy = CopyObject(source, map, pairs);
				foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
				copy.name = source.name + "(Clone)";
			}
			finally { Engine.building--; }
			if (!Engine.IsBuilding) Engine.AwakePending();
			return copy;
		}

		static GameObject CopyObject(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			go.active = source.active;
			map[source] = go;
			map[source.transform] = go.transform;
			// Only local position and scale are copied, not rotation, and a RectTransform gets
			// only its anchors and size; Unity's Instantiate keeps the source's whole transform.
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			if (source.transform is RectTransform from && go.transform is RectTransform to)
			{
				to.anchorMin = from.anchorMin; to.anchorMax = from.anchorMax; to.sizeDelta = from.sizeDelta;
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = go.AddComponent(c.GetType());
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform.children)
				CopyObject(child.gameObject, map, pairs).transform.SetParent(go.transform);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Cloner).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsLiteral || f.IsInitOnly || EngineInternals.Contains(f.Name) && engineType) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
					if (f.IsNotSerialized) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
			}
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			Type t = value.GetType();
			if (value is Object || value is string || t.IsValueType || value is Delegate) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (object item in list) copy.Add(CloneValue(item, map));
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute)) || t.Assembly == typeof(Cloner).Assembly)
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				map[value] = copy;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(Fields))
						if (!f.IsLiteral) f.SetValue(copy, CloneValue(f.GetValue(value), map));
				return copy;
			}
			// A value of any other class type, such as a dictionary, is shared with the source,
			// whereas Unity does not serialize such fields and the copy keeps its own initial
			// value.
			return value;
		}
	}
}
