// Stand-in for UnityEngine's object model (Unity 4 API): Object, Component, Behaviour, MonoBehaviour,
// GameObject and ScriptableObject, with Unity's lifetime rules (Unity null, deferred Destroy, Awake/OnEnable
// inside AddComponent, activation), find-by-type and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_NextId = 1;
		readonly int m_InstanceID = s_NextId++;
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object o)
		{
			return this == (o as Object) && (o == null || o is Object);
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		// ---- Instantiate

		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCloner.Clone(original, position, rotation);
		}

		// ---- Destroy

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			EngineLoop.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.DestroyHierarchy();
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					c.gameObject.DestroyHierarchy();
					return;
				}
				c.gameObject.RemoveComponent(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.m_DontDestroy = true;
		}

		// ---- Find

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType(typeof(T)) as T;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return GameObject.CollectComponents(type, false);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}
	}

	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.Invoke("Awake");
			so.Invoke("OnEnable");
			return so;
		}

		internal void Invoke(string message)
		{
			MethodInfo m = MessageCache.Find(GetType(), message, 0);
			if (m != null)
				m.Invoke(this, null);
		}
	}

	public partial class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		/// <summary>
		/// This only compares strings, so an unknown tag gives false; Unity also logs an error when
		/// the tag is not defined in the tag manager.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// Hooks of the built-in components, called by the frame loop.
		protected internal virtual void EngineUpdate() { }
		protected internal virtual void EngineFixedUpdate() { }
		protected internal virtual void OnCloned(Component source) { }
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		internal virtual void EngineDestroy() { }
		internal virtual bool IsEnabledForUpdate { get { return true; } }
	}

	public partial class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && m_Awoken)
				{
					if (value)
						EngineEnable();
					else
						EngineDisable();
				}
			}
		}

		internal bool m_Awoken;
		internal override bool IsEnabledForUpdate { get { return m_Enabled; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		internal override void EngineAwake()
		{
			CallMessage("Awake");
		}

		internal override void EngineEnable()
		{
			CallMessage("OnEnable");
		}

		internal override void EngineDisable()
		{
			CallMessage("OnDisable");
		}

		internal override void EngineDestroy()
		{
			m_Coroutines.Clear();
			EngineLoop.CancelInvokes(this);
			if (m_Awoken)
				CallMessage("OnDestroy");
		}

		internal object CallMessage(string message, params object[] args)
		{
			MethodInfo m = MessageCache.Find(GetType(), message, args.Length);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(this, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = MessageCache.Find(GetType(), methodName, value == null ? 0 : 1) ?? MessageCache.Find(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return StartCoroutine(routine, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(methodName, routine);
			m_Coroutines.Add(co);
			co.MoveNext();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_Coroutines)
				if (co.methodName == methodName)
					co.done = true;
			m_Coroutines.RemoveAll(c => c.done);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines)
				co.done = true;
			m_Coroutines.Clear();
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvokes(this, methodName);
		}
	}

	public partial class GameObject : Object
	{
		internal static readonly List<GameObject> s_Scene = new List<GameObject>();

		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsPrefab;
		internal bool m_DontDestroy;
		string m_Tag = "Untagged";

		public int layer { get; set; }
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string is accepted here; in Unity, setting a tag that is not defined throws a
		/// UnityException.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			m_IsPrefab = prefab;
			Transform t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			if (!prefab)
				s_Scene.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)m_Components[0]; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf)
					return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		internal bool InScene { get { return !m_IsPrefab && !m_Destroyed; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was == now || !InScene || EngineLoop.Building)
				return;
			if (now)
				ActivateHierarchy();
			else
				DeactivateHierarchy();
		}

		internal void ActivateHierarchy()
		{
			foreach (Component c in m_Components.ToArray())
				AwakeAndEnable(c);
			foreach (Transform child in transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf)
					child.gameObject.ActivateHierarchy();
		}

		void DeactivateHierarchy()
		{
			foreach (Component c in m_Components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.m_Awoken && b.enabled)
					b.EngineDisable();
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					mb.StopAllCoroutines();
			}
			foreach (Transform child in transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf)
					child.gameObject.DeactivateHierarchy();
		}

		internal static void AwakeAndEnable(Component c)
		{
			if (EngineLoop.Building || c.m_Destroyed || !c.gameObject.InScene || !c.gameObject.activeInHierarchy)
				return;
			Behaviour b = c as Behaviour;
			if (b == null)
			{
				c.EngineAwake();
				return;
			}
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				b.EngineAwake();
			}
			if (b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
				b.EngineEnable();
		}

		// ---- components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = TypeFinder.Find(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: class '" + className + "' not found");
				return null;
			}
			return AddComponent(t);
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c);
			AwakeAndEnable(c);
			return c;
		}

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		/// <summary>
		/// Only OnDestroy reaches a MonoBehaviour here; Unity first calls OnDisable on a behaviour
		/// that is enabled on an active object.
		/// </summary>
		internal void RemoveComponent(Component c)
		{
			c.EngineDestroy();
			c.m_Destroyed = true;
			m_Components.Remove(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent(typeof(T)) as T;
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !m_ActiveSelf)
				return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform.m_Children)
				child.gameObject.CollectInChildren(list, includeInactive);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>
		/// When no MonoBehaviour has the method, this does nothing; Unity's default RequireReceiver
		/// option logs an error in that case.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed)
					continue;
				MethodInfo m = MessageCache.Find(mb.GetType(), methodName, 1) ?? MessageCache.Find(mb.GetType(), methodName, 0);
				if (m == null)
					continue;
				try
				{
					m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
		}

		// ---- find

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in s_Scene)
				{
					if (go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy)
						continue;
					Transform t = go.transform;
					for (int i = 1; i < parts.Length && t != null; i++)
						t = t.Find(parts[i]);
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in s_Scene)
				if (!go.m_Destroyed && go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// An undefined tag just gives null here; Unity throws a UnityException for a tag that is
		/// not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in s_Scene)
				if (!go.m_Destroyed && go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}

		internal static Object[] CollectComponents(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in s_Scene)
			{
				if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
						found.Add(c);
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		// ---- destroy

		internal void DestroyHierarchy()
		{
			if (m_Destroyed)
				return;
			foreach (Transform child in transform.m_Children.ToArray())
				child.gameObject.DestroyHierarchy();
			// Each component gets EngineDestroy without EngineDisable, so no OnDisable comes
			// before OnDestroy; Unity calls OnDisable first on each enabled behaviour of an active
			// object.
			foreach (Component c in m_Components.ToArray())
			{
				c.EngineDestroy();
				c.m_Destroyed = true;
			}
			m_Destroyed = true;
			Transform p = transform.m_Parent;
			if (p != null)
				p.m_Children.Remove(transform);
			s_Scene.Remove(this);
		}
	}

	public class Coroutine
	{
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal float waitUntil = -1f;
		internal AsyncOperation waitOperation;
		internal Coroutine waitCoroutine;
		internal int resumeFrame;

		internal Coroutine(string methodName, IEnumerator routine)
		{
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				if (done)
					return false;
				if (Time.frameCount < resumeFrame)
					return false;
				if (waitOperation != null && !waitOperation.isDone)
					return false;
				if (waitCoroutine != null && !waitCoroutine.done)
					return false;
				return waitUntil < 0f || Time.time >= waitUntil;
			}
		}

		internal void MoveNext()
		{
			waitUntil = -1f;
			waitOperation = null;
			waitCoroutine = null;
			while (!done && stack.Count > 0)
			{
				bool more;
				try
				{
					more = stack.Peek().MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					stack.Clear();
					break;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = stack.Peek().Current;
				resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds)
					waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is AsyncOperation)
					waitOperation = (AsyncOperation)y;
				else if (y is Coroutine)
					waitCoroutine = (Coroutine)y;
				else if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				return;
			}
			done = true;
		}
	}

	static class MessageCache
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		public static MethodInfo Find(Type type, string name, int argCount)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (cache.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			cache[key] = found;
			return found;
		}
	}

	static class TypeFinder
	{
		static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

		public static Type Find(string name)
		{
			Type t;
			if (cache.TryGetValue(name, out t))
				return t;
			t = Type.GetType(name);
			if (t == null)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
					if (t == null)
					{
						try
						{
							t = a.GetTypes().FirstOrDefault(x => x.Name == name && !x.IsNested);
						}
						catch (ReflectionTypeLoadException)
						{
						}
					}
					if (t != null)
						break;
				}
			}
			cache[name] = t;
			return t;
		}
	}
}
