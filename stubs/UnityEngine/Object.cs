// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): only the members the game's scripts call, run by EngineHost. Not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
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

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Clones the original's whole GameObject with its components and children; references inside
		/// the clone point at the clone's own parts. Returns the clone's counterpart of the original.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<Component[]>();
			GameObject copy = EngineHost.Clone(source, null, map, pairs);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (Component[] pair in pairs)
			{
				EngineHost.CopySerializedFields(pair[0], pair[1], map);
			}
			if (copy.activeInHierarchy)
			{
				EngineHost.Activate(copy);
			}
			return (T)map[original];
		}

		/// <summary>
		/// Destroys the GameObject (the only kind the scripts destroy) with its children at the end of
		/// the frame, or once t seconds have passed.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null)
			{
				EngineHost.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, EngineHost.time + t));
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			Attach(transform);
			EngineHost.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf)
			{
				return;
			}
			if (value)
			{
				activeSelf = true;
				if (activeInHierarchy)
				{
					EngineHost.Activate(this);
				}
			}
			else
			{
				List<MonoBehaviour> wasActive = EngineHost.ActiveBehaviours(this);
				activeSelf = false;
				foreach (MonoBehaviour behaviour in wasActive)
				{
					EngineHost.Call(behaviour, "OnDisable");
				}
			}
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// On an active object the new component wakes at once (Awake, then OnEnable).
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			var component = (Component)Activator.CreateInstance(componentType);
			Attach(component);
			if (activeInHierarchy && component is MonoBehaviour behaviour)
			{
				EngineHost.Wake(behaviour);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T found && !component.destroyed)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>
		/// This object's and its active children's components of type T.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found)
		{
			foreach (Component component in components)
			{
				if (component is T match && !component.destroyed)
				{
					found.Add(match);
				}
			}
			foreach (Transform child in transform.children)
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.Collect(found);
				}
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public static GameObject FindWithTag(string tag)
		{
			return EngineHost.objects.Find(o => o.tag == tag && o.activeInHierarchy);
		}

		/// <summary>
		/// Calls the named method on every script of this object, with the value when it takes one.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component component in components.ToArray())
			{
				if (component is MonoBehaviour behaviour && !behaviour.destroyed)
				{
					EngineHost.Call(behaviour, methodName, value);
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>
		/// Runs the routine to its first yield now, then on from frame to frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			EngineHost.Resume(new EngineHost.Routine { owner = this, body = routine });
		}

		/// <summary>
		/// Calls the named method after time seconds, then every repeatRate seconds.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = EngineHost.time + Math.Max(0f, time), rate = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			foreach (EngineHost.Invocation invocation in EngineHost.invokes)
			{
				if (invocation.owner == this && invocation.method == methodName)
				{
					invocation.cancelled = true;
				}
			}
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
