// Stand-in for the Unity engine (UnityEngine): GameObject, a named, tagged, activatable holder of components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform trans;
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		string objTag = "Untagged";

		/// <summary>
		/// Any int is stored here, while Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			trans = new Transform();
			trans.owner = this;
			components.Add(trans);
			if (!asset)
			{
				EngineLoop.Register(this);
			}
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return objTag; }
			// Any string is accepted here, while Unity reports an error for a tag not defined in
			// the project.
			set { objTag = value; }
		}

		/// <summary>
		/// A plain string comparison here, while Unity logs an error when the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return objTag == tag;
		}

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset)
				{
					return false;
				}
				for (Transform t = trans; t != null; t = t.parentTransform)
				{
					if (!t.owner.activeFlag)
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value)
			{
				return;
			}
			List<GameObject> before = ActiveSubtree();
			activeFlag = value;
			EngineLoop.ApplyActivation(before, ActiveSubtree());
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in trans.Subtree())
			{
				t.owner.SetActive(state);
			}
		}

		internal List<GameObject> ActiveSubtree()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (Transform t in trans.Subtree())
			{
				if (t.owner.activeInHierarchy)
				{
					list.Add(t.owner);
				}
			}
			return list;
		}

		internal void ActivateComponents()
		{
			foreach (Component c in components.ToArray())
			{
				if (!c.destroyed && activeInHierarchy)
				{
					EngineLoop.Activate(c);
				}
			}
		}

		internal void DeactivateComponents()
		{
			foreach (Component c in components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.awakened && b.isEnabled && !b.destroyed)
				{
					EngineLoop.Message(b, "OnDisable");
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					EngineLoop.StopCoroutines(mb, null);
				}
			}
		}

		public Component AddComponent(Type componentType)
		{
			Component c = CreateComponent(componentType);
			if (c != null && activeInHierarchy)
			{
				EngineLoop.Activate(c);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = FindType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: no component class named " + className);
				return null;
			}
			return AddComponent(t);
		}

		internal Component CreateComponent(Type componentType)
		{
			return CreateComponent(componentType, true);
		}

		internal Component CreateComponent(Type componentType, bool addRequired)
		{
			if (componentType == typeof(Transform))
			{
				return trans;
			}
			object[] requires = addRequired ? componentType.GetCustomAttributes(typeof(RequireComponent), true) : new object[0];
			foreach (RequireComponent r in requires)
			{
				foreach (Type required in new Type[] { r.m_Type0, r.m_Type1 })
				{
					if (required != null && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.owner = this;
			components.Add(c);
			return c;
		}

		static Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		internal static Type FindType(string className)
		{
			Type found;
			lock (typesByName)
			{
				if (typesByName.TryGetValue(className, out found))
				{
					return found;
				}
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = a.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types;
					}
					foreach (Type t in types)
					{
						if (t != null && (t.Name == className || t.FullName == className) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
						{
							found = t;
							break;
						}
					}
					if (found != null)
					{
						break;
					}
				}
				if (found != null)
				{
					typesByName[className] = found;
				}
			}
			return found;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
				{
					return c;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					list.Add(c);
				}
			}
			return list.ToArray();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return Cast<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			foreach (Transform t in trans.Subtree())
			{
				if (includeInactive || t.owner.activeInHierarchy)
				{
					list.AddRange(t.owner.GetComponents(type));
				}
			}
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), false));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = trans; t != null; t = t.parentTransform)
			{
				Component c = t.owner.GetComponent(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInParent<T>() where T : Component
		{
			return (T)GetComponentInParent(typeof(T));
		}

		public T[] GetComponentsInParent<T>(bool includeInactive) where T : Component
		{
			List<Component> list = new List<Component>();
			for (Transform t = trans; t != null; t = t.parentTransform)
			{
				if (includeInactive || t.owner.activeInHierarchy)
				{
					list.AddRange(t.owner.GetComponents(typeof(T)));
				}
			}
			return Cast<T>(list.ToArray());
		}

		internal static T[] Cast<T>(Object[] all) where T : Object
		{
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
			{
				result[i] = (T)all[i];
			}
			return result;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineLoop.SendToObject(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in trans.Subtree())
			{
				received |= EngineLoop.SendToObject(t.owner, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			int first = name.StartsWith("/") ? 1 : 0;
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (parts.Length == 1 && go.name == name)
				{
					return go;
				}
				if (parts.Length > 1 && go.trans.parentTransform == null && go.name == parts[first])
				{
					Transform t = go.trans.Find(string.Join("/", parts, first + 1, parts.Length - first - 1));
					if (t != null && t.owner.activeInHierarchy)
					{
						return t.owner;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws a
		/// UnityException.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (go.activeInHierarchy && go.objTag == tag)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (go.activeInHierarchy && go.objTag == tag)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}
}
