// Stand-in for the Unity engine (UnityEngine): the copying behind Object.Instantiate (internal).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static Dictionary<Type, List<FieldInfo>> fieldsByType = new Dictionary<Type, List<FieldInfo>>();
		static MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Clone(Object original, Action<Transform> place)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGo = original as GameObject;
			if (original is Component)
			{
				srcGo = ((Component)original).gameObject;
			}
			if (srcGo == null)
			{
				// A shallow memberwise copy here, so arrays, lists and other objects inside are
				// shared with the original, unlike Unity's serialized copy.
				Object copy = original is Material ? new Material((Material)original) : (Object)memberwiseClone.Invoke(original, null);
				copy.instanceId = Object.NewId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(srcGo, null, map);
			root.name = srcGo.name + "(Clone)";
			root.transform.position = srcGo.transform.position;
			root.transform.rotation = srcGo.transform.rotation;
			if (place != null)
			{
				place(root.transform);
			}
			foreach (KeyValuePair<object, object> kv in map)
			{
				Component from = kv.Key as Component;
				if (from != null && !(from is Transform))
				{
					CopyFields(from, (Component)kv.Value, map);
				}
			}
			foreach (GameObject go in root.ActiveSubtree())
			{
				go.ActivateComponents();
			}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.activeFlag = src.activeFlag;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			if (parent != null)
			{
				go.trans.parentTransform = parent;
				parent.children.Add(go.trans);
			}
			foreach (Component c in src.components)
			{
				if (!c.destroyed && !(c is Transform))
				{
					Component copy = go.CreateComponent(c.GetType(), false);
					Behaviour b = c as Behaviour;
					if (b != null)
					{
						((Behaviour)copy).isEnabled = b.isEnabled;
					}
					map[c] = copy;
				}
			}
			foreach (Transform child in src.trans.children.ToArray())
			{
				CloneTree(child.owner, go.trans, map);
			}
			return go;
		}

		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (fieldsByType.TryGetValue(type, out list))
			{
				return list;
			}
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every instance field without [NonSerialized] is copied here, private ones
					// included, where Unity carries over only public fields and those marked
					// [SerializeField].
					if (!f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						list.Add(f);
					}
				}
			}
			fieldsByType[type] = list;
			return list;
		}

		static readonly object Keep = new object();

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object v = Copy(f.GetValue(from), map, 0);
				if (v != Keep)
				{
					f.SetValue(to, v);
				}
			}
		}

		// what Unity's serialization would carry over: values, engine references (remapped inside the copied tree),
		// arrays and lists (copied), [Serializable] classes (copied); other references keep the new object's own value
		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null)
			{
				return null;
			}
			Object o = v as Object;
			if (o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string)
			{
				return v;
			}
			if (depth > 8 || v is Delegate)
			{
				return Keep;
			}
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1)
				{
					// Unity does not serialize arrays of more than one rank, so its copy leaves
					// such a field at its default; here a shallow clone is carried over.
					return a.Clone();
				}
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = Copy(a.GetValue(i), map, depth + 1);
					n.SetValue(e == Keep ? a.GetValue(i) : e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object c = Copy(e, map, depth + 1);
					list.Add(c == Keep ? e : c);
				}
				return list;
			}
			if (t.IsSerializable && t.Namespace != null && t.Namespace.StartsWith("System"))
			{
				return Keep;
			}
			if (t.IsSerializable)
			{
				object copy = memberwiseClone.Invoke(v, null);
				foreach (FieldInfo f in Fields(t))
				{
					object c = Copy(f.GetValue(v), map, depth + 1);
					if (c != Keep)
					{
						f.SetValue(copy, c);
					}
				}
				return copy;
			}
			return Keep;
		}
	}
}
