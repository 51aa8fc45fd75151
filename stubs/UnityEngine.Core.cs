// Stand-in for the Unity engine's runtime core, written for this project (no Unity code): Object, GameObject,
// Component, Behaviour, MonoBehaviour, Transform, RectTransform, coroutines, Time, Animator and its controller,
// AsyncOperation (namespace UnityEngine) and scene loading (UnityEngine.SceneManagement). Host is the player loop
// that the example program and the tests drive: simulated time, a fixed frame step, no sleeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// The base of everything the engine keeps. A destroyed object equals null and tests false, as in Unity.
	/// </summary>
	public class Object
	{
		static int lastId;

		readonly int id = ++lastId;
		string objectName;

		/// <summary>
		/// 0 alive, 1 Destroy called (it goes at the end of the frame), 2 being torn down, 3 destroyed.
		/// </summary>
		internal int state;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return id;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || x.state == 3;
			bool yNull = y is null || y.state == 3;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !(exists is null) && exists.state != 3;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o is null && other != null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			if (state == 3)
			{
				return "null";
			}
			bool unattached = this is Component c && c.owner is null;
			return (unattached ? "" : name) + " (" + GetType().FullName + ")";
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Clone(original, parent, false, default(Vector3), default(Quaternion));
		}

		/// <summary>
		/// Destroys the object (a GameObject with its children and components) at the end of the frame, or
		/// t seconds later; outside a frame it goes at once. OnDisable and OnDestroy are called.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj is null || obj.state >= 2)
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			if (t > 0f)
			{
				Host.delayed.Add(new KeyValuePair<Object, double>(obj, Host.now + t));
				return;
			}
			if (!Host.inFrame)
			{
				Host.DestroyNow(obj);
				return;
			}
			if (obj.state == 0)
			{
				Host.MarkDying(obj);
				Host.destroyQueue.Add(obj);
			}
		}

		/// <summary>
		/// Keeps a root GameObject (or the one of a component) through scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.owner;
			if (go is null)
			{
				return;
			}
			if (!(go.transform.parentTransform is null))
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.keepOnLoad = true;
		}

		/// <summary>
		/// The first live object of the type in the scene, on an active GameObject (no prefabs or assets).
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in Host.SceneObjects(typeof(T)))
			{
				return (T)o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.SceneObjects(typeof(T)).Cast<T>().ToArray();
		}

		/// <summary>
		/// Unity's Instantiate: a GameObject hierarchy is copied whole, each component made anew and given the
		/// original's serialised fields, references into the copied hierarchy pointing at the copies.
		/// </summary>
		static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.owner;
			if (source is null)
			{
				var asset = (Object)Reflect.New(original.GetType());
				Reflect.CopyFields(original, asset, map, 0);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(source, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				Reflect.CopyFields(pair.Key, pair.Value, map, 0);
			}
			root.name = source.name + "(Clone)";
			Transform t = root.transform;
			if (!(parent is null))
			{
				t.Attach(parent);
			}
			else if (placed)
			{
				t.lp = position;
				t.lr = rotation;
			}
			else
			{
				t.lp = source.transform.position;
				t.lr = source.transform.rotation;
			}
			Host.SyncTree(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			Transform from = source.transform;
			var go = new GameObject(source.name, from is RectTransform);
			go.tag = source.tag;
			go.layer = source.layer;
			go.active = source.active;
			Transform to = go.transform;
			to.lp = from.lp;
			to.lr = from.lr;
			to.ls = from.ls;
			if (from is RectTransform fromRect)
			{
				var toRect = (RectTransform)to;
				toRect.anchorMin = fromRect.anchorMin;
				toRect.anchorMax = fromRect.anchorMax;
				toRect.pivot = fromRect.pivot;
				toRect.sizeDelta = fromRect.sizeDelta;
			}
			map[source] = go;
			map[from] = to;
			for (int i = 1; i < source.components.Count; i++)
			{
				Component original = source.components[i];
				var copy = (Component)Reflect.New(original.GetType());
				if (original is Behaviour behaviour)
				{
					((Behaviour)copy).isEnabled = behaviour.isEnabled;
				}
				go.Attach(copy);
				map[original] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(original, copy));
			}
			foreach (Transform child in from.children)
			{
				CloneTree(child.owner, map, pairs).transform.Attach(to);
			}
			return go;
		}
	}

	/// <summary>
	/// An object of the scene: a Transform and a list of components, active or not.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isAsset;
		internal bool keepOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			Host.objects.Add(this);
			Attach(rect ? new RectTransform() : new Transform());
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf
		{
			get { return active; }
		}

		/// <summary>
		/// True when this object and all its parents are active.
		/// </summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; !(t is null); t = t.parentTransform)
				{
					if (!t.owner.active)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy)
			{
				Host.SyncTree(this);
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds a new component; on an active object its Awake and OnEnable run at once (inside Host.Build, when
		/// the build ends). Adding a RectTransform replaces the Transform.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform))
			{
				return MakeRectTransform();
			}
			var c = (Component)Reflect.New(componentType);
			Attach(c);
			Host.Sync(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (!isAsset)
			{
				Host.Register(c);
			}
		}

		RectTransform MakeRectTransform()
		{
			Transform old = transform;
			if (old is RectTransform existing)
			{
				return existing;
			}
			var rect = new RectTransform();
			rect.lp = old.lp;
			rect.lr = old.lr;
			rect.ls = old.ls;
			rect.parentTransform = old.parentTransform;
			if (!(old.parentTransform is null))
			{
				List<Transform> siblings = old.parentTransform.children;
				siblings[siblings.IndexOf(old)] = rect;
			}
			foreach (Transform child in old.children)
			{
				child.parentTransform = rect;
				rect.children.Add(child);
			}
			old.children.Clear();
			old.parentTransform = null;
			old.state = 3;
			rect.owner = this;
			components[0] = rect;
			if (!isAsset)
			{
				Host.Register(rect);
			}
			return rect;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		/// <summary>
		/// Depth first, this object first; only active objects unless includeInactive.
		/// </summary>
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				Collect(this, includeInactive, found, true);
			}
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				Collect(this, includeInactive, found, false);
			}
			return found.ToArray();
		}

		static bool Collect<T>(GameObject go, bool includeInactive, List<T> found, bool firstOnly)
		{
			foreach (Component c in go.components)
			{
				if (c is T match)
				{
					found.Add(match);
					if (firstOnly)
					{
						return true;
					}
				}
			}
			foreach (Transform child in go.transform.children)
			{
				if ((includeInactive || child.owner.active) && Collect(child.owner, includeInactive, found, firstOnly))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// This object or its nearest parent that has one, among active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; !(t is null); t = t.parentTransform)
			{
				if (t.owner.activeInHierarchy)
				{
					T found = t.owner.GetComponent<T>();
					if (found != null)
					{
						return found;
					}
				}
			}
			return default(T);
		}

		/// <summary>
		/// Calls the method of that name (private too) on every MonoBehaviour of this active object.
		/// </summary>
		public void SendMessage(string methodName)
		{
			Host.Deliver(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Host.Deliver(this, methodName, value, true);
		}

		/// <summary>
		/// The first active object of the scene with that name; a name with '/' is a path of children.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Host.objects)
			{
				if (go.state == 3 || go.isAsset || go.name != path[0])
				{
					continue;
				}
				GameObject found = path.Length == 1 ? go : go.transform.Find(path[1])?.owner;
				if (!(found is null) && found.activeInHierarchy)
				{
					return found;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Anything attached to a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		/// <summary>
		/// Destroy was called on it or its GameObject: it gets no more messages.
		/// </summary>
		internal bool Dying
		{
			get { return state != 0 || owner.state != 0; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		public bool CompareTag(string tag)
		{
			return owner.CompareTag(tag);
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			owner.SendMessage(methodName, value);
		}
	}

	/// <summary>
	/// A component that can be enabled and disabled.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		/// <summary>
		/// Turning a MonoBehaviour on or off calls its OnEnable or OnDisable (on an active object).
		/// </summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				Host.Sync(this);
			}
		}
	}

	/// <summary>
	/// The base of the game's scripts: player-loop messages found by name, coroutines and Invoke.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awakeCalled;
		internal bool enableCalled;
		internal bool startCalled;

		/// <summary>
		/// Runs the coroutine at once up to its first yield, then from the player loop.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return CanRun() ? Host.Run(this, routine, null) : null;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>
		/// Starts the IEnumerator method of that name (private too), with the value when it takes one.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Reflect.Find(GetType(), methodName, m => m.GetParameters().Length <= 1 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType));
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!CanRun())
			{
				return null;
			}
			var routine = (IEnumerator)Reflect.Call(method, this, method.GetParameters().Length == 0 ? null : new[] { value });
			return routine == null ? null : Host.Run(this, routine, methodName);
		}

		bool CanRun()
		{
			if (!owner.isAsset && owner.activeInHierarchy && state < 2)
			{
				return true;
			}
			Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
			return false;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Host.coroutines.ToArray())
			{
				if (!c.done && c.owner == this && c.routine == routine)
				{
					Host.Stop(c);
				}
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (!(routine is null) && !routine.done)
			{
				Host.Stop(routine);
			}
		}

		/// <summary>
		/// Stops the coroutines started with StartCoroutine(methodName).
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Host.coroutines.ToArray())
			{
				if (!c.done && c.owner == this && c.method == methodName)
				{
					Host.Stop(c);
				}
			}
		}

		public void StopAllCoroutines()
		{
			Host.StopAll(this);
		}

		/// <summary>
		/// Calls the parameterless method of that name (private too) time seconds later.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			Schedule(methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Schedule(methodName, time, repeatRate);
		}

		void Schedule(string methodName, float time, float repeatRate)
		{
			MethodInfo method = Reflect.Parameterless(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			Host.invokes.Add(new Host.Invocation(this, methodName, method, Host.now + time, repeatRate));
		}

		public void CancelInvoke()
		{
			Host.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Host.CancelInvokes(this, methodName);
		}

		public bool IsInvoking()
		{
			return Host.invokes.Any(i => i.owner == this);
		}

		public bool IsInvoking(string methodName)
		{
			return Host.invokes.Any(i => i.owner == this && i.name == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}

	/// <summary>
	/// Position, rotation and scale, local to the parent; the world values are worked out through the parents.
	/// Enumerating a Transform yields its children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return lp; }
			set { lp = value; }
		}

		public Quaternion localRotation
		{
			get { return lr; }
			set { lr = value; }
		}

		public Vector3 localScale
		{
			get { return ls; }
			set { ls = value; }
		}

		public Vector3 position
		{
			get { return parentTransform is null ? lp : parentTransform.TransformPoint(lp); }
			set { lp = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? lr : parentTransform.rotation * lr; }
			set { lr = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return lr.eulerAngles; }
			set { lr = Quaternion.Euler(value); }
		}

		/// <summary>
		/// The product of the local scales up to the root (exact without rotated non-uniform scales).
		/// </summary>
		public Vector3 lossyScale
		{
			get { return parentTransform is null ? ls : Vector3.Scale(parentTransform.lossyScale, ls); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		/// <summary>
		/// Setting it keeps the world position, rotation and scale, as SetParent(value, true).
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (!(t.parentTransform is null))
				{
					t = t.parentTransform;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentTransform))
			{
				return;
			}
			bool wasActive = owner.activeInHierarchy;
			Vector3 p = position;
			Quaternion r = rotation;
			Vector3 s = lossyScale;
			Attach(parent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				ls = parent is null ? s : Divide(s, parent.lossyScale);
			}
			if (wasActive != owner.activeInHierarchy)
			{
				Host.SyncTree(owner);
			}
		}

		/// <summary>
		/// Moves this Transform under the parent (last among its children), keeping the local values.
		/// </summary>
		internal void Attach(Transform parent)
		{
			if (!(parentTransform is null))
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = parent;
			if (!(parent is null))
			{
				parent.children.Add(this);
			}
		}

		/// <summary>
		/// The direct child of that name, or the Transform at the end of a path such as "a/b".
		/// </summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
				{
					if (child.owner.name == part)
					{
						next = child;
						break;
					}
				}
				if (next is null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Turn(Quaternion.Euler(eulers), relativeTo);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Turn(Quaternion.AngleAxis(angle, axis), relativeTo);
		}

		void Turn(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self)
			{
				lr = Quaternion.Normalize(lr * q);
			}
			else
			{
				rotation = Quaternion.Normalize(q * rotation);
			}
		}

		public void LookAt(Transform target)
		{
			// As Unity's, a missing target turns nothing.
			if (target)
			{
				LookAt(target.position);
			}
		}

		/// <summary>
		/// Turns the forward axis toward the point, keeping the world up; nothing when the point is here.
		/// </summary>
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(direction);
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, point);
			return parentTransform is null ? v : parentTransform.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (!(parentTransform is null))
			{
				point = parentTransform.InverseTransformPoint(point);
			}
			return Divide(Quaternion.Inverse(lr) * (point - lp), ls);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public int GetSiblingIndex()
		{
			return parentTransform is null ? 0 : parentTransform.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform is null)
			{
				return;
			}
			List<Transform> siblings = parentTransform.children;
			siblings.Remove(this);
			siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}

	/// <summary>
	/// The Transform of a UI element. anchoredPosition is the local x and y; rect is the size around the pivot.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		internal RectTransform()
		{
		}

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(lp.x, lp.y); }
			set { lp = new Vector3(value.x, value.y, lp.z); }
		}

		public Rect rect
		{
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}
	}

	/// <summary>
	/// A data asset (not in a scene).
	/// </summary>
	public class ScriptableObject : Object
	{
	}

	public class YieldInstruction
	{
	}

	/// <summary>
	/// Resumes the coroutine in the first frame at least that many seconds of Time.time later.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Resumes the coroutine at the end of the frame, after LateUpdate.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Resumes the coroutine at the end of the next frame.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>
	/// A yield that waits while keepWaiting is true (checked at once, then once a frame).
	/// </summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	/// <summary>
	/// Waits that many seconds of unscaled (simulated) time from when it is first yielded.
	/// </summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float waitTime;
		double until = -1;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public override bool keepWaiting
		{
			get
			{
				if (until < 0)
				{
					until = Host.now + waitTime;
				}
				if (Host.now < until - Host.Eps)
				{
					return true;
				}
				until = -1;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return predicate(); }
		}
	}

	/// <summary>
	/// A running coroutine, as StartCoroutine returns it; yielding it waits until it ends.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			Running,
			NextFrame,
			Seconds,
			EndOfFrame,
			FixedUpdate,
			Routine,
			Operation
		}

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal Wait wait;
		internal double wake;
		internal long tick;
		internal long phase;
		internal AsyncOperation operation;
		internal Coroutine awaited;
		internal Coroutine child;
		internal List<Coroutine> waiters;
		internal bool done;

		internal Coroutine()
		{
		}
	}

	/// <summary>
	/// A scene load in progress. With allowSceneActivation false it holds at progress 0.9.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		Action<AsyncOperation> onCompleted;

		public float progress { get; internal set; }

		public bool isDone { get; private set; }

		public bool allowSceneActivation { get; set; } = true;

		/// <summary>
		/// Raised when the operation ends; a handler added after that is called at once, as in Unity.
		/// </summary>
		public event Action<AsyncOperation> completed
		{
			add
			{
				if (isDone)
				{
					value(this);
				}
				else
				{
					onCompleted += value;
				}
			}
			remove { onCompleted -= value; }
		}

		internal void Finish()
		{
			progress = 1f;
			isDone = true;
			if (onCompleted != null)
			{
				try
				{
					onCompleted(this);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	/// <summary>
	/// Simulated time: each frame lasts Host.FrameTime.
	/// </summary>
	public static class Time
	{
		public static float time
		{
			get { return (float)Host.now; }
		}

		public static float deltaTime
		{
			get { return Host.FrameTime; }
		}

		public static float unscaledTime
		{
			get { return (float)Host.now; }
		}

		public static float unscaledDeltaTime
		{
			get { return Host.FrameTime; }
		}

		/// <summary>
		/// Kept only: simulated time always runs at the frame step.
		/// </summary>
		public static float timeScale { get; set; } = 1f;

		public static int frameCount
		{
			get { return Host.FrameCount; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)Host.now; }
		}
	}

	/// <summary>
	/// An animation event: the function sent to the Animator's GameObject when its state has played that long.
	/// </summary>
	public sealed class AnimationEvent
	{
		public string functionName { get; set; }

		public float time { get; set; }

		public string stringParameter { get; set; }

		public float floatParameter { get; set; }

		public int intParameter { get; set; }
	}

	public struct AnimatorStateInfo
	{
	}

	/// <summary>
	/// Script attached to an animator state: told when the state is entered and left.
	/// </summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	/// <summary>
	/// The shared asset an Animator plays. The host gives it states: each state is chosen by one value of one
	/// parameter and has a length, a loop flag, animation events, behaviours and an exit time.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal sealed class State
		{
			internal string parameter;
			internal object value;
			internal float length;
			internal bool loop;
			internal float exitTime;
			internal AnimationEvent[] events = new AnimationEvent[0];
			internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		}

		readonly List<State> states = new List<State>();

		/// <summary>
		/// The state entered when the parameter is given the value (an int, enum, float or bool; true for a
		/// trigger).
		/// </summary>
		public void AddState(string parameter, object value, float length, bool loop, params AnimationEvent[] events)
		{
			State s = Find(parameter, value) ?? Add(parameter, value);
			s.length = length;
			s.loop = loop;
			s.events = events.OrderBy(e => e.time).ToArray();
		}

		public void AddBehaviour(string parameter, object value, StateMachineBehaviour behaviour)
		{
			(Find(parameter, value) ?? Add(parameter, value)).behaviours.Add(behaviour);
		}

		/// <summary>
		/// The state's transitions have an exit time (seconds into its clip), as Unity's "Has Exit Time": the
		/// state is not left before then, and at that time the parameter's value then picks the next state.
		/// </summary>
		public void SetExitTime(string parameter, object value, float time)
		{
			(Find(parameter, value) ?? Add(parameter, value)).exitTime = time;
		}

		State Add(string parameter, object value)
		{
			var s = new State { parameter = parameter, value = value };
			states.Add(s);
			return s;
		}

		internal State Find(string parameter, object value)
		{
			foreach (State s in states)
			{
				if (s.parameter == parameter && Same(s.value, value))
				{
					return s;
				}
			}
			return null;
		}

		static bool Same(object a, object b)
		{
			if (a is bool || b is bool)
			{
				return a is bool x && b is bool y && x == y;
			}
			return Convert.ToDouble(a) == Convert.ToDouble(b);
		}
	}

	/// <summary>
	/// Keeps its parameters; a value that has a state in the controller enters that state, whose events are
	/// sent to this GameObject as time goes by (scaled by speed).
	/// </summary>
	public class Animator : Behaviour
	{
		sealed class Playing
		{
			internal RuntimeAnimatorController.State state;
			internal double start;
			internal int cycle;
			internal int next;
		}

		[SerializeField]
		RuntimeAnimatorController controller;

		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		readonly Dictionary<string, Playing> playing = new Dictionary<string, Playing>();
		double clock;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set { controller = value; }
		}

		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value)
		{
			Set(name, value, false);
		}

		public void SetFloat(string name, float value)
		{
			Set(name, value, false);
		}

		public void SetInteger(string name, int value)
		{
			Set(name, value, false);
		}

		public void SetTrigger(string name)
		{
			Set(name, true, true);
		}

		public void ResetTrigger(string name)
		{
			parameters[name] = false;
		}

		public bool GetBool(string name)
		{
			return parameters.TryGetValue(name, out object v) && v is bool b && b;
		}

		public float GetFloat(string name)
		{
			return parameters.TryGetValue(name, out object v) ? Convert.ToSingle(v) : 0f;
		}

		public int GetInteger(string name)
		{
			return parameters.TryGetValue(name, out object v) ? Convert.ToInt32(v) : 0;
		}

		void Set(string parameter, object value, bool trigger)
		{
			parameters[parameter] = value;
			RuntimeAnimatorController.State state = controller is null ? null : controller.Find(parameter, value);
			if (state == null)
			{
				return;
			}
			if (playing.TryGetValue(parameter, out Playing previous) && (previous.state == state || clock + Host.Eps < previous.start + previous.state.exitTime))
			{
				return;
			}
			if (trigger)
			{
				parameters[parameter] = false;
			}
			playing[parameter] = new Playing { state = state, start = clock };
			Notify(state, true);
			if (previous != null)
			{
				Notify(previous.state, false);
			}
		}

		void Notify(RuntimeAnimatorController.State state, bool enter)
		{
			foreach (StateMachineBehaviour b in state.behaviours.ToArray())
			{
				try
				{
					if (enter)
					{
						b.OnStateEnter(this, default(AnimatorStateInfo), 0);
					}
					else
					{
						b.OnStateExit(this, default(AnimatorStateInfo), 0);
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		/// <summary>
		/// One frame: the states advance; due events are sent, a finished state exits, a looping one restarts, one
		/// at its exit time goes to the state of its parameter's value.
		/// </summary>
		internal void Tick()
		{
			clock += Time.deltaTime * speed;
			foreach (KeyValuePair<string, Playing> entry in playing.ToArray())
			{
				Playing p = entry.Value;
				RuntimeAnimatorController.State s = p.state;
				while (state == 0 && owner.state == 0 && playing.TryGetValue(entry.Key, out Playing current) && current == p)
				{
					double begin = p.start + p.cycle * (double)s.length;
					if (p.next < s.events.Length)
					{
						if (begin + s.events[p.next].time > clock + Host.Eps)
						{
							break;
						}
						Host.Fire(owner, s.events[p.next++]);
						continue;
					}
					if ((s.loop && s.length <= 0f) || begin + s.length > clock + Host.Eps)
					{
						break;
					}
					if (s.loop)
					{
						p.cycle++;
						p.next = 0;
						continue;
					}
					playing.Remove(entry.Key);
					Notify(s, false);
				}
				if (s.exitTime > 0f && playing.TryGetValue(entry.Key, out Playing held) && held == p && p.start + s.exitTime <= clock + Host.Eps)
				{
					Set(entry.Key, parameters[entry.Key], false);
				}
			}
		}
	}

	/// <summary>
	/// The legacy animation component: Play starts its clip (nothing to show here).
	/// </summary>
	public class Animation : Behaviour
	{
		public bool Play()
		{
			return true;
		}
	}

	/// <summary>
	/// The player loop, driven by the example program and the tests (not Unity API).
	/// </summary>
	public static class Host
	{
		internal sealed class Invocation
		{
			internal readonly MonoBehaviour owner;
			internal readonly string name;
			internal readonly MethodInfo method;
			internal readonly float repeat;
			internal readonly long order = ++invocationCount;
			internal double due;
			internal bool cancelled;

			internal Invocation(MonoBehaviour owner, string name, MethodInfo method, double due, float repeat)
			{
				this.owner = owner;
				this.name = name;
				this.method = method;
				this.due = due;
				this.repeat = repeat;
			}
		}

		internal const double Eps = 1e-5;

		/// <summary>
		/// As in the player, an exception on one of the game's own threads (an AI still deciding
		/// when its scene is unloaded) is logged and ends that thread only.
		/// </summary>
		static Host()
		{
			System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e =>
			{
				Debug.LogException(e);
				return true;
			});
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Animator> animators = new List<Animator>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<KeyValuePair<Object, double>> delayed = new List<KeyValuePair<Object, double>>();

		internal static double now;
		internal static bool inFrame;
		static int deferred;
		static long invocationCount;
		/// <summary>
		/// Odd inside a frame, even between frames; a yield waits for a later tick.
		/// </summary>
		static long tick;
		/// <summary>
		/// Counts the coroutine-resuming passes, so a pass does not resume what yielded inside it.
		/// </summary>
		static long phase;

		/// <summary>
		/// Time.deltaTime of every frame (1/30 s by default).
		/// </summary>
		public static float FrameTime { get; set; } = 1f / 30f;

		/// <summary>
		/// Frames run so far (Time.frameCount).
		/// </summary>
		public static int FrameCount { get; private set; }

		/// <summary>
		/// One frame of Unity's player loop.
		/// </summary>
		public static void Frame()
		{
			inFrame = true;
			tick++;
			try
			{
				while (SceneManager.Process())
				{
				}
				MonoBehaviour[] live = behaviours.ToArray();
				foreach (MonoBehaviour mb in live)
				{
					if (!mb.startCalled && mb.enableCalled && !mb.Dying)
					{
						mb.startCalled = true;
						if (Message(mb, "Start") is IEnumerator routine)
						{
							mb.StartCoroutine(routine);
						}
					}
				}
				foreach (MonoBehaviour mb in live)
				{
					if (mb.startCalled && mb.enableCalled && !mb.Dying)
					{
						Message(mb, "Update");
					}
				}
				RunInvokes();
				Resume(false);
				foreach (MonoBehaviour mb in live)
				{
					if (mb.startCalled && mb.enableCalled && !mb.Dying)
					{
						Message(mb, "LateUpdate");
					}
				}
				Resume(true);
				foreach (Animator a in animators.ToArray())
				{
					if (a.isEnabled && !a.Dying && !a.owner.isAsset && a.owner.activeInHierarchy)
					{
						a.Tick();
					}
				}
				EndFrame();
				Input.ClearFrame();
			}
			finally
			{
				inFrame = false;
				tick++;
				now += FrameTime;
				FrameCount++;
			}
		}

		/// <summary>
		/// Runs frames until that much simulated time has passed.
		/// </summary>
		public static void Run(float seconds)
		{
			double end = now + seconds;
			while (now < end - Eps)
			{
				Frame();
			}
		}

		/// <summary>
		/// Runs frames until the condition holds (true) or maxSeconds have passed (false).
		/// </summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			double end = now + maxSeconds;
			while (!condition())
			{
				if (now >= end - Eps)
				{
					return false;
				}
				Frame();
			}
			return true;
		}

		/// <summary>
		/// Runs build with Awake and OnEnable held back; then they run for every active component, in the order
		/// the components were made (as Unity loads a whole scene before any Awake).
		/// </summary>
		public static void Build(Action build)
		{
			deferred++;
			try
			{
				build();
			}
			finally
			{
				deferred--;
			}
			if (deferred == 0)
			{
				foreach (Component c in components.ToArray())
				{
					Sync(c);
				}
			}
		}

		/// <summary>
		/// Makes the hierarchy an asset (a prefab): no messages, not found, not updated. Build a prefab inside
		/// Build and call this before the build ends, or its Awake runs as for any scene object.
		/// </summary>
		public static void MakePrefab(GameObject go)
		{
			var all = new List<GameObject>();
			Collect(go, all);
			foreach (GameObject g in all)
			{
				g.isAsset = true;
			}
			SyncTree(go);
			objects.RemoveAll(o => o.isAsset);
			components.RemoveAll(c => c.owner.isAsset);
			behaviours.RemoveAll(c => c.owner.isAsset);
			animators.RemoveAll(c => c.owner.isAsset);
		}

		/// <summary>
		/// Destroys every object (kept ones too), and starts time, input and scene loading afresh.
		/// </summary>
		public static void Reset()
		{
			inFrame = false;
			deferred = 0;
			foreach (GameObject go in objects.ToArray())
			{
				if (go.state < 2 && go.transform.parentTransform is null)
				{
					DestroyNow(go);
				}
			}
			objects.Clear();
			components.Clear();
			behaviours.Clear();
			animators.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			delayed.Clear();
			SceneManager.Reset();
			now = 0;
			tick = 0;
			FrameCount = 0;
			Time.timeScale = 1f;
			Input.Reset();
		}

		internal static void Register(Component c)
		{
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
			}
			else if (c is Animator a)
			{
				animators.Add(a);
			}
		}

		internal static IEnumerable<Object> SceneObjects(Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				foreach (GameObject go in objects)
				{
					if (go.state != 3 && !go.isAsset && go.activeInHierarchy)
					{
						yield return go;
					}
				}
			}
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && c.state != 3 && !c.owner.isAsset && c.owner.activeInHierarchy)
				{
					yield return c;
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Collect(child.owner, all);
			}
		}

		/// <summary>
		/// Brings a MonoBehaviour's messages in line with its state: Awake the first time its object is active,
		/// OnEnable or OnDisable as it becomes active and enabled or stops being so. Deactivation stops its
		/// coroutines.
		/// </summary>
		internal static void Sync(Component c)
		{
			if (deferred > 0 || !(c is MonoBehaviour mb) || mb.state >= 2 || mb.owner.state >= 2)
			{
				return;
			}
			GameObject go = mb.owner;
			if (!mb.awakeCalled && !go.isAsset && go.activeInHierarchy)
			{
				mb.awakeCalled = true;
				Message(mb, "Awake");
				if (mb.state >= 2 || go.state >= 2)
				{
					return;
				}
			}
			bool live = !go.isAsset && go.activeInHierarchy;
			bool on = live && mb.awakeCalled && mb.isEnabled;
			if (on && !mb.enableCalled)
			{
				mb.enableCalled = true;
				Message(mb, "OnEnable");
			}
			else if (!on && mb.enableCalled)
			{
				mb.enableCalled = false;
				Message(mb, "OnDisable");
			}
			if (!live)
			{
				StopAll(mb);
			}
		}

		internal static void SyncTree(GameObject go)
		{
			if (deferred > 0)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				Sync(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				SyncTree(child.owner);
			}
		}

		internal static object Message(MonoBehaviour mb, string message)
		{
			MethodInfo method = Reflect.Parameterless(mb.GetType(), message);
			return method == null ? null : Reflect.Call(method, mb, null);
		}

		/// <summary>
		/// SendMessage: every MonoBehaviour of the active object with a method of that name (no parameter, or
		/// one that takes the value).
		/// </summary>
		internal static void Deliver(GameObject go, string name, object value, bool withValue)
		{
			if (go.isAsset || !go.activeInHierarchy)
			{
				return;
			}
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.state >= 2)
				{
					continue;
				}
				MethodInfo method = Reflect.Find(c.GetType(), name, m =>
				{
					ParameterInfo[] p = m.GetParameters();
					return p.Length == 0 || (withValue && p.Length == 1 && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value)));
				});
				if (method != null)
				{
					received = true;
					Reflect.Call(method, c, method.GetParameters().Length == 0 ? null : new[] { value });
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		/// <summary>
		/// An animation event: its function on every MonoBehaviour of the object, with no parameter or with the
		/// event's float, int (or enum), string or the event itself.
		/// </summary>
		internal static void Fire(GameObject go, AnimationEvent e)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.state >= 2)
				{
					continue;
				}
				MethodInfo method = Reflect.Find(c.GetType(), e.functionName, m =>
				{
					ParameterInfo[] p = m.GetParameters();
					return p.Length == 0 || (p.Length == 1 && EventArgument(p[0].ParameterType, e, out _));
				});
				if (method == null)
				{
					continue;
				}
				received = true;
				ParameterInfo[] parameters = method.GetParameters();
				object argument = null;
				if (parameters.Length == 1)
				{
					EventArgument(parameters[0].ParameterType, e, out argument);
				}
				Reflect.Call(method, c, parameters.Length == 0 ? null : new[] { argument });
			}
			if (!received)
			{
				Debug.LogError("AnimationEvent '" + e.functionName + "' on '" + go.name + "' has no receiver!");
			}
		}

		static bool EventArgument(Type type, AnimationEvent e, out object value)
		{
			if (type == typeof(float))
			{
				value = e.floatParameter;
			}
			else if (type == typeof(int))
			{
				value = e.intParameter;
			}
			else if (type.IsEnum)
			{
				value = Enum.ToObject(type, e.intParameter);
			}
			else if (type == typeof(string))
			{
				value = e.stringParameter;
			}
			else if (type == typeof(AnimationEvent))
			{
				value = e;
			}
			else
			{
				value = null;
				return false;
			}
			return true;
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		/// <summary>
		/// Runs the coroutine to its next yield and notes what it waits for. A yielded IEnumerator runs as a
		/// nested coroutine (at once, up to its first yield) that this one waits for.
		/// </summary>
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				c.wait = Coroutine.Wait.Running;
				bool more;
				try
				{
					more = c.routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					End(c, true);
					return;
				}
				if (c.done)
				{
					return;
				}
				if (!more)
				{
					End(c, false);
					return;
				}
				c.tick = tick;
				c.phase = phase;
				object yielded = c.routine.Current;
				Coroutine inner = yielded as Coroutine;
				if (inner is null && yielded is IEnumerator nested)
				{
					inner = Run(c.owner, nested, null);
					c.child = inner;
				}
				if (!(inner is null))
				{
					if (inner.done)
					{
						if (c.done)
						{
							return;
						}
						continue;
					}
					c.wait = Coroutine.Wait.Routine;
					c.awaited = inner;
					(inner.waiters ?? (inner.waiters = new List<Coroutine>())).Add(c);
					return;
				}
				switch (yielded)
				{
					case WaitForSeconds w:
						c.wait = Coroutine.Wait.Seconds;
						c.wake = now + w.seconds;
						break;
					case WaitForEndOfFrame _:
						c.wait = Coroutine.Wait.EndOfFrame;
						break;
					case WaitForFixedUpdate _:
						c.wait = Coroutine.Wait.FixedUpdate;
						break;
					case AsyncOperation op:
						c.wait = Coroutine.Wait.Operation;
						c.operation = op;
						break;
					default:
						c.wait = Coroutine.Wait.NextFrame;
						break;
				}
				return;
			}
		}

		/// <summary>
		/// A coroutine ends: those waiting for it go on (or, when it threw, end as well).
		/// </summary>
		static void End(Coroutine c, bool failed)
		{
			c.done = true;
			List<Coroutine> waiters = c.waiters;
			c.waiters = null;
			if (waiters == null)
			{
				return;
			}
			foreach (Coroutine w in waiters)
			{
				if (w.done || w.awaited != c)
				{
					continue;
				}
				w.awaited = null;
				if (failed)
				{
					End(w, true);
				}
				else if (!w.owner.Dying)
				{
					Step(w);
				}
			}
		}

		/// <summary>
		/// Stops a coroutine (and the nested one it runs); those waiting for it keep waiting, as in Unity.
		/// </summary>
		internal static void Stop(Coroutine c)
		{
			c.done = true;
			if (!(c.child is null) && !c.child.done)
			{
				Stop(c.child);
			}
		}

		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines)
			{
				if (!c.done && c.owner == (object)mb)
				{
					Stop(c);
				}
			}
		}

		static void Resume(bool endOfFrame)
		{
			phase++;
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.Dying)
				{
					continue;
				}
				bool due;
				switch (c.wait)
				{
					case Coroutine.Wait.NextFrame:
						due = !endOfFrame && tick > c.tick;
						break;
					case Coroutine.Wait.Seconds:
						due = !endOfFrame && tick > c.tick && now >= c.wake - Eps;
						break;
					case Coroutine.Wait.Operation:
						due = !endOfFrame && c.operation.isDone;
						break;
					case Coroutine.Wait.EndOfFrame:
						due = endOfFrame && phase > c.phase;
						break;
					case Coroutine.Wait.FixedUpdate:
						due = endOfFrame && tick > c.tick;
						break;
					default:
						due = false;
						break;
				}
				if (due)
				{
					Step(c);
				}
			}
		}

		static void RunInvokes()
		{
			if (invokes.Count == 0)
			{
				return;
			}
			Invocation[] due = invokes.Where(i => i.due <= now + Eps).OrderBy(i => i.due).ThenBy(i => i.order).ToArray();
			foreach (Invocation i in due)
			{
				if (i.cancelled || i.owner.Dying)
				{
					continue;
				}
				if (i.repeat > 0f)
				{
					i.due += i.repeat;
				}
				else
				{
					i.cancelled = true;
					invokes.Remove(i);
				}
				Reflect.Call(i.method, i.owner, null);
			}
		}

		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			foreach (Invocation i in invokes)
			{
				if (i.owner == (object)mb && (name == null || i.name == name))
				{
					i.cancelled = true;
				}
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		/// <summary>
		/// Delayed destroys that are due, the objects destroyed during the frame, then a pending scene load.
		/// </summary>
		static void EndFrame()
		{
			foreach (KeyValuePair<Object, double> d in delayed.ToArray())
			{
				if (d.Value <= now + Eps)
				{
					delayed.Remove(d);
					Object.Destroy(d.Key);
				}
			}
			while (true)
			{
				if (destroyQueue.Count > 0)
				{
					Object o = destroyQueue[0];
					destroyQueue.RemoveAt(0);
					DestroyNow(o);
				}
				else if (!SceneManager.Process())
				{
					break;
				}
			}
			Compact();
		}

		internal static void Compact()
		{
			objects.RemoveAll(o => o.state == 3);
			components.RemoveAll(c => c.state == 3);
			behaviours.RemoveAll(c => c.state == 3);
			animators.RemoveAll(c => c.state == 3);
			coroutines.RemoveAll(c => c.done);
		}

		internal static void MarkDying(Object obj)
		{
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all)
				{
					g.state = Math.Max(g.state, 1);
					foreach (Component c in g.components)
					{
						c.state = Math.Max(c.state, 1);
					}
				}
			}
			else
			{
				obj.state = 1;
			}
		}

		/// <summary>
		/// Destroys now: OnDisable for what was enabled, then OnDestroy for what was awake; coroutines and
		/// invokes end; a GameObject takes its children along and leaves its parent.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.state >= 2)
			{
				return;
			}
			if (obj is GameObject root)
			{
				var all = new List<GameObject>();
				Collect(root, all);
				foreach (GameObject g in all)
				{
					g.state = 2;
					foreach (Component c in g.components)
					{
						c.state = 2;
					}
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						Disable(c);
					}
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						Finish(c);
					}
				}
				foreach (GameObject g in all)
				{
					g.state = 3;
					foreach (Component c in g.components)
					{
						c.state = 3;
					}
				}
				root.transform.Attach(null);
			}
			else if (obj is Component component)
			{
				component.state = 2;
				Disable(component);
				Finish(component);
				component.owner.components.Remove(component);
				component.state = 3;
			}
			else
			{
				obj.state = 3;
			}
		}

		static void Disable(Component c)
		{
			if (c is MonoBehaviour mb && mb.enableCalled)
			{
				mb.enableCalled = false;
				Message(mb, "OnDisable");
			}
		}

		static void Finish(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				StopAll(mb);
				CancelInvokes(mb, null);
				if (mb.awakeCalled)
				{
					Message(mb, "OnDestroy");
				}
			}
		}
	}

	/// <summary>
	/// Reflection for the engine's work: messages found by name, and the serialised-field copy of Instantiate.
	/// </summary>
	internal static class Reflect
	{
#pragma warning disable SYSLIB0050 // [NonSerialized] and [Serializable] are what Unity's serialiser reads.
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string), MethodInfo> parameterless = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> serialised = new Dictionary<Type, FieldInfo[]>();

		/// <summary>
		/// The method of that name that the filter accepts, private too, from the most derived class that has
		/// one (below MonoBehaviour).
		/// </summary>
		internal static MethodInfo Find(Type type, string name, Func<MethodInfo, bool> accepts)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && accepts(m))
					{
						return m;
					}
				}
			}
			return null;
		}

		internal static MethodInfo Parameterless(Type type, string name)
		{
			if (!parameterless.TryGetValue((type, name), out MethodInfo method))
			{
				method = Find(type, name, m => m.GetParameters().Length == 0);
				parameterless[(type, name)] = method;
			}
			return method;
		}

		/// <summary>
		/// Calls into game code; an exception is logged (LogType.Exception) and the loop goes on, as in Unity.
		/// </summary>
		internal static object Call(MethodInfo method, object target, object[] arguments)
		{
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		/// <summary>
		/// A new instance, its constructor and field initialisers run (uninitialised when it has no
		/// parameterless constructor).
		/// </summary>
		internal static object New(Type type)
		{
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>
		/// The fields Unity serialises: instance fields, public or [SerializeField], not [NonSerialized], not
		/// readonly, of a serialisable type, inherited ones included.
		/// </summary>
		static FieldInfo[] Serialised(Type type)
		{
			if (!serialised.TryGetValue(type, out FieldInfo[] fields))
			{
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Declared))
					{
						if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialisable(f.FieldType))
						{
							list.Add(f);
						}
					}
				}
				fields = list.ToArray();
				serialised[type] = fields;
			}
			return fields;
		}

		static bool Serialisable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Serialisable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serialisable(t.GetGenericArguments()[0]);
			}
			return t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly;
		}

#pragma warning restore SYSLIB0050

		internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Serialised(from.GetType()))
			{
				f.SetValue(to, Copy(f.GetValue(from), map, depth));
			}
		}

		/// <summary>
		/// Engine objects map to their copies (or stay), containers are new, [Serializable] classes are copied
		/// field by field (to Unity's depth limit), values stay.
		/// </summary>
		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			if (value is null)
			{
				return null;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out object copy) ? copy : o;
			}
			Type t = value.GetType();
			if (t.IsValueType || value is string)
			{
				return value;
			}
			if (value is Array array)
			{
				Array result = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					result.SetValue(Copy(array.GetValue(i), map, depth), i);
				}
				return result;
			}
			if (value is IList list)
			{
				var result = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
				{
					result.Add(Copy(item, map, depth));
				}
				return result;
			}
			if (depth >= 10)
			{
				return null;
			}
			object instance = New(t);
			CopyFields(value, instance, map, depth + 1);
			return instance;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string sceneName;

		internal Scene(string name)
		{
			sceneName = name;
		}

		public string name
		{
			get { return sceneName; }
		}
	}

	/// <summary>
	/// Loads the scenes that the host registered by name: everything not kept with DontDestroyOnLoad is
	/// destroyed and the scene's builder runs as with Host.Build.
	/// </summary>
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();
		static string active = "";

		/// <summary>
		/// Gives the builder of a scene (host API, not Unity's).
		/// </summary>
		public static void Register(string name, Action build)
		{
			builders[name] = build;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(active);
		}

		/// <summary>
		/// Loads the scene at the end of the current frame, or at once outside a frame.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Check(sceneName);
			if (Host.inFrame)
			{
				pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, null));
			}
			else
			{
				Load(sceneName);
			}
		}

		/// <summary>
		/// Loads the scene at the end of the current frame (or at the start of the next one), once
		/// allowSceneActivation is true.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Check(sceneName);
			var operation = new AsyncOperation();
			pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, operation));
			return operation;
		}

		static void Check(string sceneName)
		{
			if (!builders.ContainsKey(sceneName))
			{
				throw new InvalidOperationException("Scene '" + sceneName + "' couldn't be loaded: no builder is registered for it (SceneManager.Register).");
			}
		}

		/// <summary>
		/// Carries out the first pending load; false when there is none or it waits for activation.
		/// </summary>
		internal static bool Process()
		{
			if (pending.Count == 0)
			{
				return false;
			}
			KeyValuePair<string, AsyncOperation> next = pending[0];
			if (next.Value != null && !next.Value.allowSceneActivation)
			{
				next.Value.progress = 0.9f;
				return false;
			}
			pending.RemoveAt(0);
			Load(next.Key);
			if (next.Value != null)
			{
				next.Value.Finish();
			}
			return true;
		}

		static void Load(string sceneName)
		{
			foreach (GameObject go in Host.objects.ToArray())
			{
				if (go.state < 2 && go.transform.parentTransform is null && !go.keepOnLoad)
				{
					Host.DestroyNow(go);
				}
			}
			Host.Compact();
			active = sceneName;
			Host.Build(builders[sceneName]);
		}

		internal static void Reset()
		{
			pending.Clear();
			active = "";
		}
	}
}
