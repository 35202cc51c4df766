// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour), messages and coroutines, run by the loop in Loop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute {}
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute {}
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// As in Unity, a destroyed object compares equal to null and is false as a bool.
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the bare name, unlike Unity, whose ToString adds the type after the name in
		/// parentheses.
		/// </summary>
		public override string ToString() { return name; }

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) Loop.QueueDestroy(obj);
		}

		// Copies the whole hierarchy of the original's GameObject; fields that point inside it point at
		// the copies.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = source.CloneHierarchy(map, null);
			foreach (var pair in map)
				if (pair.Key is Component) ((Component)pair.Value).CopyFrom((Component)pair.Key, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.AwakeTree();
			return map[original];
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Loop.Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool isPrefab;
		bool active = true;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Loop.Register(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			// Activation sends only Awake, and deactivation sends nothing; Unity also sends
			// OnEnable when an object becomes active and OnDisable when it becomes inactive.
			if (value) AwakeTree();
		}

		// Host-only: takes the object and its children out of the scene, to serve as a prefab.
		public void MakePrefab()
		{
			isPrefab = true;
			Loop.Unregister(this);
			foreach (Transform child in transform) child.gameObject.MakePrefab();
		}

		// Awakes the components of this object and its children once they are active in the scene.
		internal void AwakeTree()
		{
			if (isPrefab || !activeInHierarchy) return;
			foreach (Component c in components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb != null && !mb.awoken && !mb.destroyed)
				{
					mb.awoken = true;
					mb.Invoke("Awake", null);
				}
			}
			foreach (Transform child in transform) child.gameObject.AwakeTree();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			AwakeTree();
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		// Components of this object and its active children, depth first.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : Component
		{
			if (!activeInHierarchy && !isPrefab) return;
			found.AddRange(components.OfType<T>());
			foreach (Transform child in transform) child.gameObject.Collect(found);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) received |= mb.Invoke(methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// Compares the whole name only, so a name containing '/' is not read as a path; Unity
			// walks the hierarchy for such a name.
			return Loop.Objects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return Loop.Objects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}

		internal GameObject CloneHierarchy(Dictionary<Object, Object> map, Transform parent)
		{
			var copy = new GameObject(parent == null ? name + "(Clone)" : name);
			copy.tag = tag;
			copy.layer = layer;
			copy.active = active;
			copy.transform.parent = parent;
			map[this] = copy;
			foreach (Component c in components)
			{
				Component cc = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				if (!(c is Transform)) copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform) child.gameObject.CloneHierarchy(map, copy.transform);
			return copy;
		}

		internal IEnumerable<Component> Tree()
		{
			return components.Concat(transform.Cast<Transform>().SelectMany(t => t.gameObject.Tree()));
		}

		internal void MarkDestroyed()
		{
			foreach (Transform child in transform) child.gameObject.MarkDestroyed();
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			Loop.Unregister(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Animation animation { get { return gameObject.animation; } }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.SendMessage(methodName, value, options);
		}

		// Copies the inspector's view of a component into a fresh instance: every field but those
		// marked NonSerialized; references into the copied hierarchy are pointed at the copies.
		internal virtual void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			// Private fields are copied whether or not they are marked SerializeField; Unity's
			// Instantiate copies only serialized fields, so in Unity other private fields of the
			// copy keep their initial values.
			for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(this, Remap(f.GetValue(source), map));
		}

		static readonly MethodInfo shallowCopy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o;
			if (value is Object)
				return map.TryGetValue((Object)value, out o) ? o : value;
			var array = value as Array;
			if (array != null)
			{
				array = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			var list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (value != null && value.GetType().IsSerializable && value.GetType().IsClass && !(value is string))
				return shallowCopy.Invoke(value, null);
			return value;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field, so changing it sends no OnEnable or OnDisable, unlike Unity's property.
		/// </summary>
		public bool enabled = true;
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal object waitFor;
		internal int waitFrame;
		internal float waitUntil;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// Finds a message by name, private or public, the most derived override first.
		static MethodInfo FindMessage(Type type, string name)
		{
			lock (messages)
			{
				Dictionary<string, MethodInfo> byName;
				if (!messages.TryGetValue(type, out byName)) messages[type] = byName = new Dictionary<string, MethodInfo>();
				MethodInfo method;
				if (!byName.TryGetValue(name, out method))
				{
					for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
						method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
					byName[name] = method;
				}
				return method;
			}
		}

		// Calls the message if this behaviour has it; an exception is logged and ends that call only.
		internal bool Invoke(string name, object value)
		{
			MethodInfo method = FindMessage(GetType(), name);
			if (method == null) return false;
			try
			{
				object result = method.Invoke(this, method.GetParameters().Length == 1 ? new[] { value } : null);
				if (result is IEnumerator) StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			Loop.Resume(co);
			if (!co.done) Loop.coroutines.Add(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = FindMessage(GetType(), methodName);
			var co = new Coroutine { owner = this, methodName = methodName };
			try
			{
				co.routine = (IEnumerator)method.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return co;
			}
			Loop.Resume(co);
			if (!co.done) Loop.coroutines.Add(co);
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Loop.coroutines)
				if (co.owner == this && co.methodName == methodName) co.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Loop.coroutines)
				if (co.owner == this) co.done = true;
		}
	}
}
